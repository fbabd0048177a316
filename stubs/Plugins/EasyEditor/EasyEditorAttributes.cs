// Stand-in for the EasyEditor inspector plug-in's attributes (namespace EasyEditor). They only
// mark fields and methods for the Unity inspector, so here they hold what the callers pass.
// The plug-in's enums (MessageType, ...) are the project's own files in src/EasyEditor; that
// assembly is not visible from here, so messageType and value take the caller's constant as object.
using System;

namespace EasyEditor
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class)]
    public class InspectorAttribute : Attribute
    {
        public string group = "";
        public int order;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    public class VisibilityAttribute : Attribute
    {
        public readonly string id;
        public readonly object value;
        public readonly string method;

        public VisibilityAttribute(string method)
        {
            this.method = method;
        }

        public VisibilityAttribute(string id, object value)
        {
            this.id = id;
            this.value = value;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class MessageAttribute : Attribute
    {
        public string text = "";
        public object messageType;
        public string method;
        public string id;
        public object value;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EnumFlagAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
