using System;
using System.Linq;
using System.Reflection;

namespace Onyx
{
	/// <summary>
	/// Method info extender.
	/// </summary>
	public static class MethodInfoExtender
	{
	  /// <summary>
	  /// Gets the first custom attribute of the given type.
	  /// </summary>
	  public static object GetFirstCustomAttribute(this MethodInfo methodInfo, Type type, bool inherit)
	  {
	    // This returns null when no attribute of the type is found.
	    return methodInfo.GetCustomAttributes(type, inherit).FirstOrDefault();
	  }

	  /// <summary>
	  /// Gets the first custom attribute of type T.
	  /// </summary>
	  /// <returns>The first custom attribute.</returns>
	  /// <param name="methodInfo">Method info.</param>
	  /// <param name="inherit">If set to <c>true</c> inherit.</param>
	  /// <typeparam name="T">The 1st type parameter.</typeparam>
	  public static T GetFirstCustomAttribute<T>(this MethodInfo methodInfo, bool inherit)
	  {
	    // This returns null when no attribute is found. For a value-type T, the cast of null
	    // throws.
	    return (T)methodInfo.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
	  }
	}
}
