// Stand-in for the TypeReferences plug-in: a serializable reference to a class (kept as its
// assembly-qualified name, as the inspector stores it) and the ClassExtends filter attribute.
using System;

namespace TypeReferences
{
    [Serializable]
    public sealed class ClassTypeReference
    {
        public string classRef = "";

        public ClassTypeReference()
        {
        }

        public ClassTypeReference(Type type)
        {
            Type = type;
        }

        public Type Type
        {
            get { return string.IsNullOrEmpty(classRef) ? null : Type.GetType(classRef); }
            set { classRef = value == null ? "" : value.AssemblyQualifiedName; }
        }
    }

    /// <summary>Limits the classes that a ClassTypeReference field may pick to those deriving from a base type.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ClassExtendsAttribute : Attribute
    {
        public readonly Type BaseType;

        public ClassExtendsAttribute(Type baseType)
        {
            BaseType = baseType;
        }
    }
}
