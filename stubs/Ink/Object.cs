// Stand-in for the Ink runtime that hands the work to inkjs (ink.js run inside Jint).
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
    /// <summary>
    /// An ink runtime object (such as a variable's value), wrapping the inkjs object.
    /// </summary>
    public class Object
    {
        internal JsValue value { get; private set; }

        internal Object(JsValue value)
        {
            this.value = value;
        }

        /// <summary>
        /// Wraps an inkjs object, giving null for a JavaScript null or undefined.
        /// </summary>
        internal static Object Wrap(JsValue value)
        {
            return value.IsNull() || value.IsUndefined() ? null : new Object(value);
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }

        public override string ToString()
        {
            return InkJs.Call(value, "toString").ToString();
        }
    }
}
