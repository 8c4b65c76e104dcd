// Stand-in for the engine's UnityEngine.ScriptableObject: a data asset created with CreateInstance.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = string.Empty;
			// An exception thrown by Awake or OnEnable leaves CreateInstance wrapped in a
			// TargetInvocationException, and no instance is returned; Unity logs it and still
			// returns the instance.
			EngineLoop.FindMessage(type, "Awake", null)?.Invoke(instance, null);
			EngineLoop.FindMessage(type, "OnEnable", null)?.Invoke(instance, null);
			return instance;
		}
	}
}
