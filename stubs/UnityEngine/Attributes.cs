// Stand-in for the Unity engine: the attributes that scripts put on classes, fields and methods,
// written from Unity's documented API so that the game's scripts compile under .NET without
// Unity. They only carry their arguments; nothing here is the engine's code.
using System;

namespace UnityEngine
{
    // The field is serialized but not shown in the inspector.
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute
    {
    }

    // A private field that is serialized (and so copied by Instantiate) as a public one is.
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }
}
