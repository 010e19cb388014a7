// Stand-in for the engine: the Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI). There is no
// Java side here: calls do nothing and return default values.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected AndroidJavaObject()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return default(FieldType);
        }
    }

    public class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
