// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject, i.e. the app's Java side: every call is
// printed as "android: Class.method(args)" and answers its type's default (so Bluetooth reads as off
// and the payment call answers unpaid: nothing calls back). A returned Java object is a new
// AndroidJavaObject named after the call, so calls on it print too.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public override string ToString() => className;

        T Answer<T>(string member, string call)
        {
            Host.Log("android: " + className + "." + member + call);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        static string Args(object[] args) => "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";

        public void Call(string methodName, params object[] args) => Answer<object>(methodName, Args(args));
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, Args(args));
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, Args(args));
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, "");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
