// Stand-in for the UnityScript/Boo runtime (Boo.Lang.dll, UnityScript.Lang.dll), which NuGet does not
// serve: the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Boo.Lang.Runtime {
    public static class RuntimeServices {
        public static object Coerce(object value, Type toType) =>
            toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);

        public static string op_Addition(string lhs, object rhs) => lhs + rhs;
    }
}

namespace UnityScript.Lang {
    /// <summary>UnityScript's untyped, growable array.</summary>
    public class Array : List<object> {
        public Array() { }
        public Array(IEnumerable items) : base(items.Cast<object>()) { }
    }

    public static class UnityRuntimeServices {
        public static IEnumerator GetEnumerator(object obj) => ((IEnumerable)obj).GetEnumerator();

        /// <summary>Writes a changed value type back into the collection; references need nothing.</summary>
        public static void Update(IEnumerator enumerator, object newValue) { }
    }
}
