// Stand-in for the engine: whether SendMessage reports a message that no component receives.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
