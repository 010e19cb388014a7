// Stand-in for the engine: legacy Animation. No animation clips exist here, so the component holds no states and
// plays nothing: Play answers false and isPlaying stays false; it holds the clip and culling type set on it.
namespace UnityEngine
{
    public class Animation : Behaviour
    {

        public AnimationClip clip { get; set; }

        public AnimationCullingType cullingType { get; set; }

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

        public float speed { get; set; } = 1f;

        public float time { get; set; }
    }

    // Stand-in for the engine: an animation clip asset (none exist here).
    public class AnimationClip : Object
    {
    }
}
