// Stand-in for the engine's UnityEngine.GameObject: components, activation and the messages they raise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		private bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		private Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			s_all.Add(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any value is kept here; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Always the active scene, unlike Unity, which gives the scene this object belongs to.
		/// </summary>
		public Scene scene
		{
			get { return SceneManager.GetActiveScene(); }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only compares strings; Unity reports an error for a tag that is not defined, here and in
		/// the tag setter.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf != value)
			{
				ChangeActivation(() => m_activeSelf = value);
			}
		}

		internal void ChangeActivation(Action change)
		{
			List<GameObject> subtree = Subtree();
			var wasActive = subtree.ToDictionary(go => go, go => go.activeInHierarchy);
			change();
			foreach (GameObject go in subtree)
			{
				bool isActive = go.activeInHierarchy;
				if (isActive == wasActive[go])
				{
					continue;
				}
				foreach (Component component in go.m_components.ToList())
				{
					if (isActive)
					{
						component.OnHierarchyActivated();
					}
					else
					{
						component.OnHierarchyDeactivated();
					}
				}
			}
		}

		internal List<GameObject> Subtree()
		{
			var result = new List<GameObject> { this };
			for (int i = 0; i < result.Count; i++)
			{
				foreach (Transform child in result[i].transform.m_children)
				{
					result.Add(child.gameObject);
				}
			}
			return result;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = CreateComponent(componentType);
			if (activeInHierarchy)
			{
				component.OnHierarchyActivated();
			}
			return component;
		}

		private Component CreateComponent(Type componentType)
		{
			if (componentType.IsAbstract)
			{
				throw new ArgumentException("Cannot add an abstract component: " + componentType.Name);
			}
			Component.s_constructing = this;
			try
			{
				var component = (Component)Activator.CreateInstance(componentType, true);
				component.m_gameObject = this;
				m_components.Add(component);
				if (component is MonoBehaviour behaviour)
				{
					EngineLoop.s_behaviours.Add(behaviour);
				}
				return component;
			}
			finally
			{
				Component.s_constructing = null;
			}
		}

		internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name);
			clone.m_activeSelf = false;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component component in source.m_components)
			{
				if (component is Transform || !component)
				{
					continue;
				}
				Component copy = clone.CreateComponent(component.GetType());
				if (component is Behaviour behaviour)
				{
					((Behaviour)copy).m_enabled = behaviour.m_enabled;
				}
				if (component is Renderer renderer)
				{
					((Renderer)copy).enabled = renderer.enabled;
					((Renderer)copy).sharedMaterial = renderer.sharedMaterial;
				}
				map[component] = copy;
			}
			foreach (Transform child in source.transform.m_children)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.SetParent(clone.transform, false);
				childClone.m_activeSelf = child.gameObject.activeSelf;
				childClone.transform.localPosition = child.localPosition;
				childClone.transform.localRotation = child.localRotation;
				childClone.transform.localScale = child.localScale;
			}
			return clone;
		}

		internal void ActivateClone(bool active)
		{
			m_activeSelf = false;
			SetActive(active);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in m_components)
			{
				if (!component.m_destroyed && type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type);
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public Component[] GetComponents(Type type)
		{
			return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.CollectInChildren(type, includeInactive, found);
			}
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren(false, results);
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				Component component = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(type) : null;
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var found = new List<T>();
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					found.AddRange(t.gameObject.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in m_components.ToList())
			{
				if (component is MonoBehaviour behaviour && behaviour)
				{
					received |= behaviour.ReceiveMessage(methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// The options argument is ignored and each level is sent with DontRequireReceiver, so
		/// nothing is logged when no one receives it; Unity logs an error for RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// As in SendMessageUpwards, the options argument is ignored, so a missing receiver is
		/// never reported.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject go in Subtree())
			{
				if (go.activeInHierarchy)
				{
					go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in s_all.ToList())
			{
				if (go && go.activeInHierarchy && (go.name == name || PathOf(go) == name || PathOf(go) == "/" + name.TrimStart('/')))
				{
					return go;
				}
			}
			return null;
		}

		private static string PathOf(GameObject go)
		{
			string path = "/" + go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = "/" + t.name + path;
			}
			return path;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
			{
				return;
			}
			List<GameObject> subtree = Subtree();
			foreach (GameObject go in subtree)
			{
				foreach (Component component in go.m_components.ToList())
				{
					component.OnHierarchyDeactivated();
				}
			}
			foreach (GameObject go in subtree)
			{
				foreach (Component component in go.m_components.ToList())
				{
					component.SendDestroy();
				}
			}
			m_transform.SetParent(null, true);
			foreach (GameObject go in subtree)
			{
				foreach (Component component in go.m_components)
				{
					component.m_destroyed = true;
					if (component is MonoBehaviour behaviour)
					{
						EngineLoop.s_behaviours.Remove(behaviour);
					}
				}
				go.m_destroyed = true;
				s_all.Remove(go);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
