// Stand-in for Unity's ScriptableObject: an asset object of the game's own type, made by CreateInstance.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            PlayerLoop.Register(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            InstanceCloner.FillSerializedDefaults(so, 0);
            PlayerLoop.Call(so, "Awake");
            PlayerLoop.Call(so, "OnEnable");
            return so;
        }
    }
}
