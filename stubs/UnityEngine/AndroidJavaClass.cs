// Stand-in for Unity's UnityEngine.AndroidJavaClass: prints each static call; the Java plugin it names is not in the project.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose()
        {
        }
    }
}
