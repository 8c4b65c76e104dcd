using System.Collections.Generic;
using Onyx;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
	/// <summary>
	/// Does the engine's part: builds the scene the game's code expects and runs its frames.
	/// </summary>
	public class MainScene
	{
		public const float FrameTime = 1f / 30f;

		private readonly List<string> m_started = new List<string>();

		public IReadOnlyList<string> Started
		{
			get { return m_started; }
		}

		public OnScreenStopwatch Stopwatch { get; private set; }

		public IMGUIHelper GuiHelper { get; private set; }

		public Transform HierarchyRoot { get; private set; }

		public OffMeshArea OffMeshArea { get; private set; }

		public int FramesRun { get; private set; }

		public static MainScene Build()
		{
			EngineLoop.Reset();
			Random.InitState(1);
			var scene = new MainScene();
			scene.BuildGlobals();
			scene.BuildHierarchy();
			scene.BuildOffMeshArea();
			return scene;
		}

		private void BuildGlobals()
		{
			Stopwatch = new GameObject("Stopwatch").AddComponent<OnScreenStopwatch>();
			m_started.Add("OnScreenStopwatch on 'Stopwatch'");
			GuiHelper = new GameObject("IMGUIHelper").AddComponent<IMGUIHelper>();
			m_started.Add("IMGUIHelper on 'IMGUIHelper'");
		}

		private void BuildHierarchy()
		{
			HierarchyRoot = new GameObject("R").transform;
			Transform a = AddChild(HierarchyRoot, "A");
			Transform x = AddChild(a, "X");
			AddChild(x, "C");
			m_started.Add("object tree R/A/X/C");
		}

		private static Transform AddChild(Transform parent, string name)
		{
			Transform child = new GameObject(name).transform;
			child.SetParent(parent, false);
			return child;
		}

		private void BuildOffMeshArea()
		{
			var area = new GameObject("OffMeshArea");
			area.SetActive(false);
			OffMeshLink start = AddLink(area.transform, "StartLink", Vector3.zero, new Vector3(0f, 0f, 5f));
			OffMeshLink end = AddLink(area.transform, "EndLink", new Vector3(3f, 0f, 0f), new Vector3(3f, 0f, 5f));
			OffMeshArea = area.AddComponent<OffMeshArea>();
			SetField(OffMeshArea, "m_areaStart", start);
			SetField(OffMeshArea, "m_areaEnd", end);
			SetField(OffMeshArea, "m_areaLinks", new[] { start, end });
			area.SetActive(true);
			m_started.Add("OffMeshArea with links StartLink and EndLink");
		}

		private static OffMeshLink AddLink(Transform parent, string name, Vector3 from, Vector3 to)
		{
			Transform linkTransform = AddChild(parent, name);
			OffMeshLink link = linkTransform.gameObject.AddComponent<OffMeshLink>();
			link.startTransform = AddChild(linkTransform, "Start");
			link.startTransform.position = from;
			link.endTransform = AddChild(linkTransform, "End");
			link.endTransform.position = to;
			return link;
		}

		/// <summary>
		/// Sets a serialized field as the scene file would before the component wakes.
		/// </summary>
		public static void SetField(object target, string field, object value)
		{
			System.Type type = target.GetType();
			System.Reflection.FieldInfo info = null;
			while (info == null && type != null)
			{
				info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				type = type.BaseType;
			}
			info.SetValue(target, value);
		}

		public void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				EngineLoop.Step(FrameTime);
				FramesRun++;
			}
		}
	}
}
