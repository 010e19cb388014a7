// Stand-in for the engine: the base of the game's scripts. Starts and stops coroutines and
// schedules Invoke calls; the runtime (EngineLoop) calls the script's Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable and OnDestroy by name.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the runtime.
        internal bool awoken;
        internal bool started;
        // True between the OnEnable and the OnDisable the runtime delivered.
        internal bool enableDelivered;

        // Runs the routine's first step at once, then once per frame as its yields allow.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // Calls the method by name after time seconds of game time.
        public void Invoke(string methodName, float time)
        {
            Coroutines.AddTimer(this, methodName, time);
        }
    }
}
