// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (the bridge to Android's Java VM).
// There is no Java VM in this player (Application.platform is never Android), so as in Unity off
// Android, creating one throws "JNI: Init'd ... with null ptr!" and no call reaches anything.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) : this(className, "AndroidJavaObject") { }
        internal AndroidJavaObject(string className, string kind) { throw new Exception("JNI: Init'd " + kind + " with null ptr! (" + className + ": no Java VM in this player)"); }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default(T);
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public T GetStatic<T>(string fieldName) => default(T);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, "AndroidJavaClass") { }
    }
}
