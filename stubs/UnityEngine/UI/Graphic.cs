// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image): stored values, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;

        private Color m_Color = Color.white;
        private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // Like Unity, a graphic with no material of its own reports the shared default UI material.
        public virtual Material material
        {
            get
            {
                if (m_Material != null) {
                    return m_Material;
                }
                if (defaultGraphicMaterial == null) {
                    defaultGraphicMaterial = new Material();
                    defaultGraphicMaterial.name = "Default UI Material";
                }
                return defaultGraphicMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    /// <summary>
    /// Empty in this stub, while Unity's MaskableGraphic adds masking members such as maskable and
    /// onCullStateChanged; here subclasses get only Graphic's stored color and material.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
