// Stand-in for the Android Java bridge. Off a phone there is no Java side; the one object the
// project reaches, UnityPlayer.currentActivity, is the stand-in activity StandIn.AndroidActivity,
// which records every call and answers value-returning calls from its answer table.
using StandIn;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) => AndroidActivity.Record(methodName, args);

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            AndroidActivity.Record(methodName, args);
            return AndroidActivity.Answer<ReturnType>(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName) => StaticField(fieldName) is FieldType v ? v : default;

        internal virtual object StaticField(string fieldName) => null;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string m_ClassName;

        public AndroidJavaClass(string className) { m_ClassName = className; }

        internal override object StaticField(string fieldName) =>
            m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? AndroidActivity.Activity : null;
    }
}
