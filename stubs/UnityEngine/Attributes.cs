// Stand-in for Unity's script attributes (SerializeField, RequireComponent, ExecuteInEditMode): plain markers.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        /// <summary>
        /// Takes one type; Unity's RequireComponent also takes two or three.
        /// </summary>
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
