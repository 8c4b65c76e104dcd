using System;
using System.Collections.Generic;
using System.Reflection;
using Onyx;

namespace Game
{
	/// <summary>
	/// Bookkeeping of the save system: maps the type IDs written in save files back to the types
	/// that wrote them, and records every persistent object loaded.
	/// </summary>
	public static class SaveLoadManager
	{
		public struct LoadedObject
		{
			public IPersistentData Data;
			public int Version;
		}

		private static Dictionary<Guid, Type> s_typesByID;
		private static readonly List<LoadedObject> s_loadedObjects = new List<LoadedObject>();

		/// <summary>
		/// The objects registered by their Load, in load order, with the version each was read as.
		/// </summary>
		public static IList<LoadedObject> LoadedObjects
		{
			get { return s_loadedObjects.AsReadOnly(); }
		}

		public static void RegisterIPersistentDataObjectLoaded(IPersistentData data, int version)
		{
			s_loadedObjects.Add(new LoadedObject { Data = data, Version = version });
		}

		/// <summary>
		/// The persistent type whose static TypeID is id, or null when no type has it.
		/// </summary>
		public static Type GetObjectTypeForIPersistentGuid(Guid id)
		{
			if (s_typesByID == null)
			{
				s_typesByID = BuildTypeTable();
			}
			Type type;
			return s_typesByID.TryGetValue(id, out type) ? type : null;
		}

		private static Dictionary<Guid, Type> BuildTypeTable()
		{
			Dictionary<Guid, Type> table = new Dictionary<Guid, Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null || type.IsAbstract || !typeof(IPersistentData).IsAssignableFrom(type))
					{
						continue;
					}
					FieldInfo field = type.GetField("TypeID", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
					if (field != null && field.FieldType == typeof(Guid))
					{
						table[(Guid)field.GetValue(null)] = type;
					}
				}
			}
			return table;
		}
	}
}
