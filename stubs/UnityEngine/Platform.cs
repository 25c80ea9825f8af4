// Stand-in for the Unity engine's Android bridge, written for this project: there is no Java VM here, so creating a Java class throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { throw new Exception("no Java VM: cannot load Java class " + className); }
        public void CallStatic(string methodName, params object[] args) { throw new Exception("no Java VM"); }
        public void Dispose() { }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
