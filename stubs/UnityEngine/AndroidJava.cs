// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): no device here, so calls only print what they would do.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string javaName;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + javaName + "." + methodName + ": no device here, nothing done");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(javaName + "." + methodName);
        }

        /// <summary>
        /// No Java is called, unlike Unity: the answer is a new object named after the call, that
        /// name for a string, else the default.
        /// </summary>
        protected static T Answer<T>(string what)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(what);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)what;
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(javaName + "." + fieldName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(javaName + "." + methodName);
        }
    }
}
