// Stand-in for ProCamera2D's shake extension: shaking only moves the picture, so Shake does nothing here.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        static ProCamera2DShake instance;

        // The scene's shake component; one is made when the scene holds none.
        public static ProCamera2DShake Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<ProCamera2DShake>();
                if (instance == null) instance = new GameObject("ProCamera2DShake").AddComponent<ProCamera2DShake>();
                return instance;
            }
        }

        public void Shake(string presetName)
        {
        }
    }
}
