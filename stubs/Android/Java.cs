// Stand-in for the Java bridge types of Mono.Android (Java.Lang, Java.Interop).
using System;

namespace Java.Lang
{
    /// <summary>Base of every Android object.</summary>
    public class Object : IDisposable
    {
        public void Dispose() { }

        /// <summary>A Java array handed over as one object (as to IValueCallback).</summary>
        public static implicit operator Object(Object[] value) => value == null ? null : new JavaArray(value);

        public class JavaArray : Object
        {
            public JavaArray(Object[] items) { Items = items; }
            public Object[] Items { get; }
        }
    }

    public class String : Object
    {
        private readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Java.Interop
{
    /// <summary>Exposes a method to Java (and so to JavaScript) under a name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
