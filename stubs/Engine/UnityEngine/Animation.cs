// Stand-in for the engine: legacy Animation. No animation clips exist here, so the component holds no states and
// plays nothing: Play answers false and isPlaying stays false; it holds the clip and culling type set on it.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        AnimationClip m_Clip;
        AnimationCullingType m_CullingType;

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public AnimationCullingType cullingType
        {
            get { return m_CullingType; }
            set { m_CullingType = value; }
        }

        public bool isPlaying { get { return false; } }

        // The state of the named clip; null, as there are no clips.
        public AnimationState this[string name]
        {
            get { return null; }
        }

        public bool Play()
        {
            return false;
        }

        public bool Play(string animation)
        {
            return false;
        }
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }

    // Stand-in for the engine: the playback state of one clip of an Animation.
    public class AnimationState : TrackedReference
    {
        float m_Speed = 1f;
        float m_Time;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }
    }

    // Stand-in for the engine: an animation clip asset (none exist here).
    public class AnimationClip : Object
    {
    }
}
