// Stand-in for the Unity engine (no renderer, physics, sound or scene files): the Android Java bridge. There is no
// Java VM here, so making a Java class fails, as it does off a device.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { }

        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new PlatformNotSupportedException("AndroidJavaClass " + className + ": no Java VM");
        }
    }
}
