using System;
using System.ComponentModel;

namespace ProtoBuf
{
    /// <summary>
    /// Indicates that a member should be invoked after deserialization (this is not
    /// suported on all platforms); the method to invoke must have no parameters; a single bool
    /// parameter (indicating streaming context) may optionally be specified.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false), ImmutableObject(true)]
    public sealed class ProtoAfterDeserializationAttribute : Attribute {
        /// <summary>
        /// Creates a new instance of the ProtoAfterDeserializationAttribute type.
        /// </summary>
        public ProtoAfterDeserializationAttribute() { }

    }

}
