// Stand-in for the Boo.Lang.Runtime and UnityScript.Lang helpers that code converted from UnityScript
// calls, written from those calls.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public class RuntimeServices
	{
		/// <summary>Unity objects compare as Unity compares them (a destroyed one equals null).</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object) return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
			return Equals(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
	}
}

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a) { return a.Length; }
	}

	public class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) { return obj is IEnumerable e ? e.GetEnumerator() : new object[] { obj }.GetEnumerator(); }
	}
}
