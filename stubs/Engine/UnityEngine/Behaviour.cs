// Stand-in for the engine: a component that can be enabled and disabled. Changing enabled on an
// active object runs the component's OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                {
                    return;
                }
                _enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        // Sets the flag without running any message (used when copying).
        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }
    }
}
