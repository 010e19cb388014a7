// Stand-in for the engine: a reference to engine-held state (e.g. an AnimationState); true when not null.
namespace UnityEngine
{
    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists)
        {
            return !ReferenceEquals(exists, null);
        }
    }
}
