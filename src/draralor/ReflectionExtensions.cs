/*
 * Reflection helpers that check their arguments with vcxwq.gptxd, then bind methods to delegates
 * or look up a parameterless constructor.
 */
using System;
using System.Reflection;

namespace draralor
{
	/// <summary>
	/// Extension methods for <see cref="MethodInfo" /> and <see cref="Type" />.
	/// </summary>
	internal static class ReflectionExtensions
	{
		public static Delegate ToDelegate(this MethodInfo methodInfo, Type delegateType)
		{
			vcxwq.gptxd(methodInfo, "methodInfo");
			vcxwq.gptxd(delegateType, "delegateType");
			// Without a target, this overload binds static methods; CreateDelegate throws
			// ArgumentException when the signature does not match delegateType.
			return Delegate.CreateDelegate(delegateType, methodInfo);
		}

		public static Delegate ToDelegate(this MethodInfo methodInfo, Type delegateType, object target)
		{
			vcxwq.gptxd(methodInfo, "methodInfo");
			vcxwq.gptxd(delegateType, "delegateType");
			return Delegate.CreateDelegate(delegateType, target, methodInfo);
		}

		public static ConstructorInfo GetDefaultConstructor(this Type type)
		{
			vcxwq.gptxd(type, "type");
			// An empty type array selects the public parameterless instance constructor; the
			// result is null when the type has none.
			return type.GetConstructor(new Type[0]);
		}
	}
}
