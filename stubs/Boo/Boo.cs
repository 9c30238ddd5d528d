// Stand-in for the Boo.Lang and UnityScript.Lang runtime helpers that code converted from
// UnityScript calls: string concatenation, casts, array length and the empty enumerator.
// (No Boo.Lang.List<T>: it would make System.Collections.Generic.List ambiguous.)
using System;
using System.Collections;

namespace Boo.Lang
{
    /// Marks the namespace that converted scripts import.
    internal static class Namespace { }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// The '+' of UnityScript: concatenation when either side is a string.
        public static string op_Addition(string lhs, string rhs) => string.Concat(lhs, rhs);
        public static string op_Addition(string lhs, object rhs) => string.Concat(lhs, rhs);
        /// A cast to the type asked, with numeric conversion where the value is a number.
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType)) return Convert.ChangeType(value, toType);
            throw new InvalidCastException("Cannot cast " + value.GetType() + " to " + toType);
        }
    }
}

namespace UnityScript.Lang
{
    public static class Extensions
    {
        /// The '.length' of a UnityScript array.
        public static int get_length(Array a) => a.Length;
    }

    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();
    }
}
