/*
 * An inspector-configured trigger. Execute fires a serialized function call on a target object,
 * and Destroy deactivates and destroys this object. Send looks up a type by name in this assembly
 * and calls a parameterless method on the value of that type's public static Instance property.
 */
using System;
using System.Reflection;

public class EventDispatcher : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string SingletonType;

    [UnityEngine.SerializeField]
    private string FunctionName;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject target;

    [UnityEngine.SerializeField]
    private SerializedFunctionCall Event;

    private static object[] empty = new object[0];

    private void Send()
    {

        // The type name must be the full name, including the namespace; GetMethod asks for an
        // overload with no parameters, whether public or not.
        var singletonType = typeof(EventDispatcher).Assembly.GetType(this.SingletonType);
        var instanceProperty = singletonType.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);

        var function = singletonType.GetMethod(FunctionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, new Type[0], null);

        // If either the method or the Instance property is missing, nothing is called.
        if (function != null && instanceProperty != null)
        {
            function.Invoke(instanceProperty.GetValue(null, empty), empty);
        }
    }

    public void Execute()
    {
        Event.Call(this.target, false);
    }

    public void Destroy()
    {
        // The object is deactivated first because Destroy takes effect only at the end of the
        // frame.
        this.gameObject.SetActive(false);
        UnityEngine.MonoBehaviour.Destroy(this.gameObject);
    }
}
