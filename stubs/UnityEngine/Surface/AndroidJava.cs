// Stand-in for Unity (UnityEngine): AndroidJavaClass/AndroidJavaObject; no JVM, so they answer as an unsigned package (no signatures).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;

        /// <summary>
        /// No Java object is made and the arguments are ignored, unlike Unity, which creates one
        /// through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        // Only the questions a signature check asks have answers; the signature list is always empty.
        object Answer(string member, Type type)
        {
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.app.Activity.getPackageName": return "com.standin.game";
                case "android.content.pm.PackageManager.GET_SIGNATURES": return 64;
                case "android.content.pm.PackageManager.getPackageInfo": return new AndroidJavaObject("android.content.pm.PackageInfo");
            }
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            return null;
        }

        T As<T>(string member)
        {
            object o = Answer(member, typeof(T));
            return o is T t ? t : default;
        }

        public T Get<T>(string fieldName) => As<T>(fieldName);
        public T GetStatic<T>(string fieldName) => As<T>(fieldName);
        public T Call<T>(string methodName, params object[] args) => As<T>(methodName);
        public void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
