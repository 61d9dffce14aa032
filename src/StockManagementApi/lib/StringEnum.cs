/*
 * Lets a derived class act as a string-valued enum. It declares static instances through New,
 * which registers each one in a list kept per closed type T, and Parse or TryParse find an
 * instance by its text. Equality, hashing, ToString and the implicit string conversion all use the
 * stored Value, so instances with the same text compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StockManagementApi.lib
{
    public abstract class StringEnum<T> : IEquatable<T> where T : StringEnum<T>, new()
    {
        /// <summary>
        /// Static fields of a generic class exist once per T, so each derived enum type has its own
        /// list.
        /// </summary>
        private static IList<T> valueList = new List<T>();

        protected static T New(string value)
        {
            if (null == value) return null;

            T instance = new T();
            instance.Value = value;
            valueList.Add(instance);
            return instance;
        }

        protected string Value;

        public static implicit operator string(StringEnum<T> enumValue)
        {
            return enumValue.Value;
        }

        public override string ToString()
        {
            return Value;
        }

        public static bool operator !=(StringEnum<T> o1, StringEnum<T> o2)
        {
            return (o1?.Value) != (o2?.Value);
        }

        public static bool operator ==(StringEnum<T> o1, StringEnum<T> o2)
        {
            return (o1?.Value) == (o2?.Value);
        }

        public override bool Equals(object other)
        {
            return Value.Equals((other as T)?.Value ?? other as string);
        }

        bool IEquatable<T>.Equals(T other)
        {
            return Value.Equals(other.Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static T Parse(string value, bool caseSensitive = false)
        {
            var result = TryParse(value, caseSensitive);
            if (result == null) throw new InvalidOperationException((value == null ? "null" : "'" + value + "'") + " is not a valid " + typeof(T).Name);
            return result;
        }

        public static T TryParse(string value, bool caseSensitive = false)
        {
            if (value == null) return null;
            // An empty list means T's static initialisers, which call New, have not run yet;
            // forcing T's class constructor fills the list before the search.
            if (valueList.Count == 0) System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            // Matching ignores case unless caseSensitive is set, so "abc" finds an instance
            // created with "ABC".
            var result = valueList.FirstOrDefault(f => f.Value.Equals(value, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
            if (result == null) return null;
            return result;
        }
    }
}
