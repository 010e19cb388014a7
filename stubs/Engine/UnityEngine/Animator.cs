// Stand-in for the engine: Animator. No controllers exist here; it holds the state played, the parameters and
// triggers set and its speed and culling mode, and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string m_StateName;
        int m_Layer;
        float m_NormalizedTime;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        public AnimatorCullingMode cullingMode { get; set; }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_StateName = stateName;
            m_Layer = layer;
            m_NormalizedTime = normalizedTime;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        // Advances the animator by deltaTime: nothing to evaluate here.
        public void Update(float deltaTime)
        {
        }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }
}
