using System.Reflection;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Component lookups that accept a missing or destroyed object (giving null) and interface
	/// types.
	/// </summary>
	public static class ComponentUtils
	{
		public static T GetComponent<T>(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return default(T);
			}
			return gameObject.GetComponent<T>();
		}

		public static T GetComponent<T>(Component component)
		{
			if (component == null)
			{
				return default(T);
			}
			return component.GetComponent<T>();
		}

		/// <summary>
		/// For components that most objects lack; the same lookup as GetComponent.
		/// </summary>
		/// <summary>
		/// The object's component of the type, added the first time it is asked for.
		/// </summary>
		public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			return component != null ? component : gameObject.AddComponent<T>();
		}

		public static T GetComponentUnlikely<T>(this GameObject gameObject)
		{
			return GetComponent<T>(gameObject);
		}

		public static GameObject GetGameObject(Component component)
		{
			return component == null ? null : component.gameObject;
		}

		/// <summary>
		/// Clears every field of the component that references an engine object, so a destroyed
		/// component holds nothing alive.
		/// </summary>
		public static void NullOutObjectReferences(MonoBehaviour behaviour)
		{
			if (ReferenceEquals(behaviour, null))
			{
				return;
			}
			for (System.Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsInitOnly && typeof(Object).IsAssignableFrom(field.FieldType))
					{
						field.SetValue(behaviour, null);
					}
				}
			}
		}
	}
}
