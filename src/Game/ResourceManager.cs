using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.AI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Loads the game data records and hands out assets and scene objects. Records come from the JSON
	/// files of the data/GameData folder: each file is an array of records
	/// {"$type": record type, "ID": guid, "DebugName": name, "Components": [{"$type": component type, ...}]}.
	/// Every record is registered by ID first, then the components are filled, so records may name
	/// each other by ID in any order.
	/// </summary>
	public static class ResourceManager
	{
		public const string GameDataFolderName = "data/GameData";

		public static string DefaultGameDataFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, GameDataFolderName); }
		}

		/// <summary>
		/// Changes each time records are loaded or cleared, so lookups built from them know to rebuild.
		/// </summary>
		public static int LoadVersion { get; private set; }

		public static bool IsGameDataLoaded
		{
			get { return s_loaded; }
		}

		public static void LoadGameData()
		{
			LoadGameData(DefaultGameDataFolder);
		}

		/// <summary>
		/// Reads every *.json file under folder (in name order) and adds its records. Loading again
		/// after Clear starts from nothing.
		/// </summary>
		public static void LoadGameData(string folder)
		{
			if (!Directory.Exists(folder))
			{
				UnityEngine.Debug.LogError("Game data folder '" + folder + "' not found.");
				return;
			}

			string[] files = Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);

			List<KeyValuePair<GameDataObject, JArray>> pending = new List<KeyValuePair<GameDataObject, JArray>>();
			foreach (string file in files)
			{
				JArray records;
				try
				{
					records = JArray.Parse(File.ReadAllText(file));
				}
				catch (JsonException e)
				{
					UnityEngine.Debug.LogError("Game data file '" + file + "' could not be read: " + e.Message);
					continue;
				}

				foreach (JToken token in records)
				{
					JObject record = token as JObject;
					GameDataObject gameData = record == null ? null : CreateRecord(record, file);
					if (gameData != null)
					{
						pending.Add(new KeyValuePair<GameDataObject, JArray>(gameData, record["Components"] as JArray));
					}
				}
			}

			JsonSerializer serializer = CreateSerializer();
			foreach (KeyValuePair<GameDataObject, JArray> entry in pending)
			{
				if (entry.Value != null)
				{
					FillComponents(entry.Key, entry.Value, serializer);
				}
			}
			foreach (KeyValuePair<GameDataObject, JArray> entry in pending)
			{
				entry.Key.AssignComponentLinks();
			}
			s_loaded = true;
			LoadVersion++;
		}

		public static void Clear()
		{
			s_gameData.Clear();
			s_gameDataList.Clear();
			s_loaded = false;
			LoadVersion++;
		}

		public static GameDataObject GetGameDataObject(Guid id)
		{
			GameDataObject result;
			s_gameData.TryGetValue(id, out result);
			return result;
		}

		public static T GetGameDataObject<T>(Guid id) where T : GameDataObject
		{
			return GetGameDataObject(id) as T;
		}

		public static T GetFirstGameDataObject<T>() where T : GameDataObject
		{
			for (int i = 0; i < s_gameDataList.Count; i++)
			{
				T result = s_gameDataList[i] as T;
				if (result != null)
				{
					return result;
				}
			}
			return null;
		}

		public static T GetFirstGameDataObject<T>(Func<T, bool> predicate) where T : GameDataObject
		{
			for (int i = 0; i < s_gameDataList.Count; i++)
			{
				T result = s_gameDataList[i] as T;
				if (result != null && predicate(result))
				{
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds every loaded record of type T to list, in load order.
		/// </summary>
		public static void GetGameDataObjects<T>(List<T> list) where T : GameDataObject
		{
			for (int i = 0; i < s_gameDataList.Count; i++)
			{
				T result = s_gameDataList[i] as T;
				if (result != null)
				{
					list.Add(result);
				}
			}
		}

		public static AIBehaviorManager AIManager
		{
			get { return AIBehaviorManager.Instance; }
		}

		public static GlobalScriptDataManager GlobalScriptDataManager
		{
			get { return s_globalScriptDataManager; }
		}

		public static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			if (component == null)
			{
				component = gameObject.AddComponent<T>();
			}
			return component;
		}

		public static T AddComponent<T>(GameObject gameObject) where T : Component
		{
			return gameObject.AddComponent<T>();
		}

		public static GameObject CreateEmptyGameObject(string name)
		{
			return new GameObject(name);
		}

		public static void DestroyGameObject(GameObject gameObject)
		{
			if (gameObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}

		public static void DestroyGameObjectImmediate(GameObject gameObject)
		{
			if (gameObject != null)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}

		public static void DestroyComponentImmediate(Component component)
		{
			if (component != null)
			{
				UnityEngine.Object.DestroyImmediate(component);
			}
		}

		/// <summary>
		/// An asset loaded with the level comes back as itself, or a copy when asked to instantiate.
		/// There is no art to load: an animation controller, or a model asked to be instantiated,
		/// comes back as a blank placeholder named after its path; any other asset, and an empty
		/// path, come back null, which callers take as a failed load.
		/// </summary>
		public static UnityEngine.Object LoadAsset(string path, AssetBundleHint hint, bool instantiate = false, RootObjectContainer.ContainerType containerType = RootObjectContainer.ContainerType.LocalScene)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			string name = Path.GetFileNameWithoutExtension(path);
			UnityEngine.Object loaded;
			if (s_loadedAssets.TryGetValue(name, out loaded) && loaded != null)
			{
				return instantiate ? UnityEngine.Object.Instantiate(loaded) : loaded;
			}
			if (hint == AssetBundleHint.Animation)
			{
				return new RuntimeAnimatorController { name = name };
			}
			if (instantiate)
			{
				return new GameObject(name);
			}
			return null;
		}

		private static readonly Dictionary<string, UnityEngine.Object> s_loadedAssets = new Dictionary<string, UnityEngine.Object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Keeps an asset loaded with the level (a creature it can summon) under its file name, for
		/// IsAssetLoaded and LoadAsset. A destroyed asset counts as not loaded.
		/// </summary>
		public static void AddLoadedAsset(string path, UnityEngine.Object asset)
		{
			s_loadedAssets[Path.GetFileNameWithoutExtension(path)] = asset;
		}

		public static bool IsAssetLoaded(string path)
		{
			UnityEngine.Object loaded;
			return !string.IsNullOrEmpty(path) && s_loadedAssets.TryGetValue(Path.GetFileNameWithoutExtension(path), out loaded) && loaded != null;
		}

		/// <summary>
		/// A background load, done with what LoadAsset gives for the path.
		/// </summary>
		public static ResourceRequest LoadAssetAsync(string path, AssetBundleHint hint)
		{
			return new ResourceRequest { asset = LoadAsset(path, hint) };
		}

		/// <summary>
		/// An effect prefab loaded with the level; null for any other path.
		/// </summary>
		public static GameObject GetEffectsPrefab(string path, GameDataObject requester = null)
		{
			return LoadAsset(path, AssetBundleHint.VFX) as GameObject;
		}

		public static GameObject GetProjectilePrefab(string path)
		{
			return null;
		}

		public static Shader LoadShader(string name)
		{
			return Shader.Find(name);
		}

		/// <summary>
		/// Images are not decoded: an existing file gives a blank texture, a missing one null.
		/// </summary>
		public static Texture2D LoadTextureFromPath(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			Texture2D texture = new Texture2D(4, 4);
			texture.name = Path.GetFileNameWithoutExtension(path);
			return texture;
		}

		private static GameDataObject CreateRecord(JObject record, string file)
		{
			string typeName = (string)record["$type"];
			Type type = FindType(typeName, typeof(GameDataObject));
			if (type == null)
			{
				UnityEngine.Debug.LogError("Unknown game data type '" + typeName + "' in '" + file + "'.");
				return null;
			}

			Guid id;
			if (!Guid.TryParse((string)record["ID"], out id) || id == Guid.Empty)
			{
				UnityEngine.Debug.LogError("Game data record of type '" + typeName + "' in '" + file + "' has no valid ID.");
				return null;
			}
			if (s_gameData.ContainsKey(id))
			{
				UnityEngine.Debug.LogError("Duplicate game data ID " + id + " in '" + file + "'.");
				return null;
			}

			GameDataObject gameData = (GameDataObject)Activator.CreateInstance(type, true);
			gameData.ID = id;
			gameData.DebugName = (string)record["DebugName"] ?? string.Empty;
			s_gameData.Add(id, gameData);
			s_gameDataList.Add(gameData);
			return gameData;
		}

		private static void FillComponents(GameDataObject gameData, JArray components, JsonSerializer serializer)
		{
			foreach (JToken token in components)
			{
				JObject componentJson = token as JObject;
				if (componentJson == null)
				{
					continue;
				}
				string typeName = (string)componentJson["$type"];
				Type type = FindType(typeName, typeof(GameDataComponent));
				if (type == null)
				{
					UnityEngine.Debug.LogError("Unknown game data component type '" + typeName + "' in '" + gameData.DebugName + "'.");
					continue;
				}
				componentJson.Remove("$type");
				// A null value keeps the member's default: the record converters cannot read null.
				List<JProperty> nulls = new List<JProperty>();
				foreach (JProperty property in componentJson.Properties())
				{
					if (property.Value.Type == JTokenType.Null)
					{
						nulls.Add(property);
					}
				}
				foreach (JProperty property in nulls)
				{
					property.Remove();
				}

				GameDataComponent component = (GameDataComponent)Activator.CreateInstance(type, true);
				try
				{
					// Read from text, not from the token tree: GameDataStructure.Parse needs a JsonTextReader.
					using (JsonTextReader reader = new JsonTextReader(new StringReader(componentJson.ToString(Formatting.None))))
					{
						serializer.Populate(reader, component);
					}
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError("Game data component '" + typeName + "' of '" + gameData.DebugName + "' could not be read: " + e.Message);
					continue;
				}
				gameData.AddComponent(component);
			}
		}

		/// <summary>
		/// Finds a type deriving from baseType by its name, with or without namespace.
		/// </summary>
		private static Type FindType(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (s_typesByName == null)
			{
				s_typesByName = new Dictionary<string, Type>();
				foreach (Type type in typeof(ResourceManager).Assembly.GetTypes())
				{
					if (type.IsAbstract || type.IsGenericTypeDefinition)
					{
						continue;
					}
					if (typeof(GameDataObject).IsAssignableFrom(type) || typeof(GameDataComponent).IsAssignableFrom(type))
					{
						s_typesByName[type.FullName] = type;
						if (!s_typesByName.ContainsKey(type.Name) || type.Namespace == "Game.GameData")
						{
							s_typesByName[type.Name] = type;
						}
					}
				}
			}
			Type result;
			if (s_typesByName.TryGetValue(name, out result) && baseType.IsAssignableFrom(result))
			{
				return result;
			}
			return null;
		}

		private static JsonSerializer CreateSerializer()
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ContractResolver = new GameDataContractResolver();
			settings.Converters.Add(new StringEnumConverter());
			settings.Converters.Add(new GameDataStructureConverter());
			settings.MissingMemberHandling = MissingMemberHandling.Error;
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			return JsonSerializer.Create(settings);
		}

		/// <summary>
		/// Fills properties with private setters and public fields; records are read through the
		/// game's GameDataObjectConverter (one ID) and GameDataObjectListConverter (a list of IDs).
		/// </summary>
		private class GameDataContractResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				PropertyInfo propertyInfo = member as PropertyInfo;
				if (propertyInfo != null && !property.Writable && propertyInfo.GetSetMethod(true) != null)
				{
					property.Writable = true;
				}

				Type type = property.PropertyType;
				if (typeof(GameDataObject).IsAssignableFrom(type))
				{
					property.Converter = (JsonConverter)Activator.CreateInstance(typeof(GameDataObjectConverter<>).MakeGenericType(type));
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(GameDataObject).IsAssignableFrom(type.GetGenericArguments()[0]))
				{
					property.Converter = (JsonConverter)Activator.CreateInstance(typeof(GameDataObjectListConverter<>).MakeGenericType(type.GetGenericArguments()[0]));
				}
				else if (type.IsArray && typeof(GameDataObject).IsAssignableFrom(type.GetElementType()))
				{
					property.ItemConverter = (JsonConverter)Activator.CreateInstance(typeof(GameDataObjectConverter<>).MakeGenericType(type.GetElementType()));
				}
				return property;
			}
		}

		/// <summary>
		/// Reads a GameDataStructure through its own Parse.
		/// </summary>
		private class GameDataStructureConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return typeof(GameDataStructure).IsAssignableFrom(objectType);
			}

			public override bool CanWrite
			{
				get { return false; }
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null)
				{
					return null;
				}
				JsonTextReader textReader = reader as JsonTextReader;
				if (textReader == null || reader.TokenType != JsonToken.StartObject)
				{
					throw new JsonSerializationException("A " + objectType.Name + " must be read as an object from JSON text.");
				}
				GameDataStructure structure = (GameDataStructure)Activator.CreateInstance(objectType, true);
				structure.Parse(textReader);
				return structure;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		private static readonly Dictionary<Guid, GameDataObject> s_gameData = new Dictionary<Guid, GameDataObject>();
		private static readonly List<GameDataObject> s_gameDataList = new List<GameDataObject>();
		private static readonly GlobalScriptDataManager s_globalScriptDataManager = new GlobalScriptDataManager();
		private static Dictionary<string, Type> s_typesByName;
		private static bool s_loaded;
	}
}
