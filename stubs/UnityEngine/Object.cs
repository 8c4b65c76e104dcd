// Stand-in for the engine's UnityEngine.Object: names, fake null after Destroy, Instantiate and the object finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextInstanceID = 1;

		private readonly int m_instanceID = s_nextInstanceID++;
		internal bool m_destroyed;
		internal bool m_pendingDestroy;

		public virtual string name { get; set; }

		public HideFlags hideFlags { get; set; }

		public override bool Equals(object other)
		{
			return this == (other as Object);
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || obj.m_pendingDestroy)
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				obj.DestroyNow();
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				// Any GameObject or Component is accepted and the root of its hierarchy is marked,
				// whereas Unity applies DontDestroyOnLoad only to root GameObjects and their
				// components and logs a warning for others.
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			Object clone = Instantiate((Object)original, parent, false);
			Transform transform = clone is GameObject go ? go.transform : (clone as Component)?.transform;
			if (transform != null)
			{
				transform.position = position;
				transform.rotation = rotation;
			}
			return (T)clone;
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null, false);
		}

		private static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceObject == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopySerializedFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = GameObject.CloneHierarchy(sourceObject, map);
			clone.name = sourceObject.name + "(Clone)";
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopySerializedFields(pair.Key, pair.Value, map);
				}
			}
			Transform cloneTransform = clone.transform;
			cloneTransform.localPosition = sourceObject.transform.localPosition;
			cloneTransform.localRotation = sourceObject.transform.localRotation;
			cloneTransform.localScale = sourceObject.transform.localScale;
			if (parent != null)
			{
				cloneTransform.SetParent(parent, worldPositionStays);
			}
			clone.ActivateClone(sourceObject.activeSelf);
			return original is GameObject ? clone : map[original];
		}

		private static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.GetCustomAttribute<NonSerializedAttribute>() != null || field.IsInitOnly || field.DeclaringType.Namespace == "UnityEngine" || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null))
					{
						continue;
					}
					// A value that CopyValue does not rebuild, such as a Dictionary, is set by
					// reference, so clone and original share one object; Unity does not serialize
					// such types and copies nothing into that field.
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
			{
				return !ReferenceEquals(obj, null) && map.TryGetValue(obj, out Object mapped) ? mapped : value;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			// A null field of a [Serializable] class stays null in the copy, whereas Unity's
			// serializer gives the clone a new instance of that class.
			if (value != null && value.GetType().IsClass && value.GetType().IsSerializable && value.GetType().Assembly != typeof(object).Assembly && !(value is Delegate))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
				for (Type type = value.GetType(); type != null && type != typeof(object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool serialized = (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null) && field.GetCustomAttribute<NonSerializedAttribute>() == null;
						// Fields Unity would not serialize (private without SerializeField, or
						// NonSerialized) are still copied here as they stand, sharing any
						// reference; Unity leaves them out of the copy.
						field.SetValue(copy, serialized ? CopyValue(field.GetValue(value), map) : field.GetValue(value));
					}
				}
				return copy;
			}
			return value;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.s_all)
			{
				if (!go || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component component in go.m_components)
				{
					if (component && type.IsInstanceOfType(component) && (!(component is Behaviour behaviour) || behaviour.enabled))
					{
						found.Add(component);
					}
				}
			}
			return found.ToArray();
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}
}
