// Stand-in for the engine: an audio clip asset (none exist here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
