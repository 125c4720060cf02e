// Stand-in for Unity's Behaviour (engine not available on .NET).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                Engine.EnabledChanged(this);
            }
        }

        /// <summary>
        /// No Unity counterpart; it skips the Engine.EnabledChanged call that the setter makes.
        /// </summary>
        internal void SetEnabledQuietly(bool value)
        {
            enabledValue = value;
        }
    }
}
