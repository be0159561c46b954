// Stand-in for Unity's Android bridge and the game's Android activity (not their code). The class
// com.unity3d.player.UnityPlayer has the static currentActivity: a stand-in activity that records
// every call. Its billing answers unpaid; only a test's own call (AndroidActivity.SetPaidForTest)
// makes it answer paid. Its SDK flags answer sdk 0 and shopControl 1.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidActivity
    {
        /// <summary>Every call made on the activity: the method name, then its arguments.</summary>
        public static readonly List<string> Calls = new List<string>();
        private static bool paid;

        /// <summary>For tests only: the billing answers paid (true) or unpaid (false) from now on.</summary>
        public static void SetPaidForTest(bool p) { paid = p; }

        internal static object Call(string method, object[] args)
        {
            Calls.Add(method + (args.Length > 0 ? "(" + string.Join(",", args) + ")" : ""));
            switch (method)
            {
                case "GetSDK": return 0;
                case "GetShopControl": return 1;
                case "Purchase": return paid;
                case "Quit": Application.Quit(); break;
            }
            return null;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            object r = Invoke(methodName, args);
            return r is T t ? t : default(T);
        }
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("currentActivity");
            return default(T);
        }
        private object Invoke(string methodName, object[] args)
        {
            return className == "currentActivity" ? AndroidActivity.Call(methodName, args ?? new object[0]) : null;
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
