// Stand-in for the engine: the base of the game's scripts. Starts and stops coroutines and
// schedules Invoke calls; the runtime (EngineLoop) calls the script's Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable and OnDestroy by name.
using System.Collections;
using System.Reflection;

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

        // Runs the script's method of that name as a coroutine, which StopCoroutine(methodName) stops.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Coroutine co = StartCoroutine((IEnumerator)method.Invoke(this, new object[] { value }));
            if (co != null)
            {
                co.methodName = methodName;
            }
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopAll(this, methodName);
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
