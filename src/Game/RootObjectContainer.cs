using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A root object that objects created at run time are parented under: one for the current scene,
	/// and one that lives across scene loads.
	/// </summary>
	public class RootObjectContainer : MonoBehaviour
	{
		public enum ContainerType
		{
			LocalScene,
			CrossScene,
		}

		public ContainerType Type { get; private set; }

		/// <summary>
		/// Returns the container of the given type, creating it on first use.
		/// </summary>
		public static RootObjectContainer GetRootObjectContainer(ContainerType type)
		{
			RootObjectContainer container;
			if (s_containers.TryGetValue(type, out container) && container != null)
			{
				return container;
			}

			GameObject root = new GameObject(type + "Objects");
			container = root.AddComponent<RootObjectContainer>();
			container.Type = type;
			if (type == ContainerType.CrossScene)
			{
				DontDestroyOnLoad(root);
			}
			s_containers[type] = container;
			return container;
		}

		private static readonly Dictionary<ContainerType, RootObjectContainer> s_containers = new Dictionary<ContainerType, RootObjectContainer>();
	}
}
