// Stand-in for the engine: the things a coroutine may yield. Coroutine is a running routine (yield it
// to wait for it), WaitForSeconds waits game time, WaitForEndOfFrame waits for the end of the frame.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        // The method's name when started by name.
        internal string methodName;

        // What the routine waits for before its next step.
        internal int waitFrame = -1;
        internal float waitUntilTime = -1f;
        internal bool waitEndOfFrame;
        internal WWW waitWww;
        internal Coroutine waitCoroutine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Returned by Resources.UnloadUnusedAssets; already done.
    public class AsyncOperation : YieldInstruction
    {
    }
}
