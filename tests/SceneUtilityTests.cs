/*
 * Checks scene and UI helpers against the hierarchy, window and navigation objects that
 * MainScene.Build sets up. It covers hierarchy path lookup with wildcards and relative steps, and
 * counting active children. It also covers the IMGUI window hit test, which lasts only one frame,
 * and the corner points an OffMeshArea takes from its links.
 */
using Host;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SceneUtilityTests
	{
		[Fact]
		public void HierarchyPathsResolve()
		{
			MainScene scene = MainScene.Build();
			Transform r = scene.HierarchyRoot;
			// Paths are split on "/". "*" matches any single level, and "**" matches at any depth.
			Transform x = HierarchyUtility.FindChild(r, "A/X");
			Assert.Equal("X", x.name);
			Assert.Same(x, HierarchyUtility.FindChild(r, "*/X"));
			Assert.Equal("C", HierarchyUtility.FindChild(r, "**/C").name);
			Assert.Equal("A", HierarchyUtility.FindChild(r, "**/A").name);
			// ".." steps from X up to its parent A. By the next assertion, "." from X is expected
			// to give the hierarchy root, not X itself.
			Assert.Equal("A", HierarchyUtility.FindChild(x, "..").name);
			Assert.Same(r, HierarchyUtility.FindChild(x, "."));
			Assert.Same(r, HierarchyUtility.GetRootParent(x.GetChild(0)));
		}

		[Fact]
		public void InactiveChildrenAreNotCounted()
		{
			MainScene scene = MainScene.Build();
			Transform x = HierarchyUtility.FindChild(scene.HierarchyRoot, "A/X");
			new GameObject("D").transform.SetParent(x);
			new GameObject("E").transform.SetParent(x);
			// One of the added children is switched off, so the count must skip inactive children.
			x.GetChild(1).gameObject.SetActive(false);
			Assert.Equal(2, HierarchyUtility.CountActiveChildren(x));
		}

		[Fact]
		public void WindowHitTestLastsUntilLateUpdate()
		{
			MainScene scene = MainScene.Build();
			Screen.SetResolution(1920, 1080, false);
			scene.Run(1);
			IMGUIHelper.Instance.Window(1, new Rect(100, 100, 200, 100), null, new GUIContent("w"));
			// Screen points have their origin at the bottom and GUI rects at the top. Point y 930
			// becomes GUI y 150 (1080 minus 930), which falls inside the rect's band from 100 to
			// 200. Point y 800 becomes GUI y 280, which is outside.
			Assert.True(IMGUIHelper.Instance.IsScreenPointOverWindow(new Vector2(150, 930)));
			Assert.False(IMGUIHelper.Instance.IsScreenPointOverWindow(new Vector2(150, 800)));
			// After another frame without a Window call, the stored rect is gone and the same
			// point no longer hits.
			scene.Run(1);
			Assert.False(IMGUIHelper.Instance.IsScreenPointOverWindow(new Vector2(150, 930)));
		}

		[Fact]
		public void OffMeshAreaSidesComeFromItsLinks()
		{
			MainScene scene = MainScene.Build();
			OffMeshArea area = scene.OffMeshArea;
			// The four corners come from the link ends, 3 apart along x and 5 apart along z.
			Assert.Equal(new Vector3(0, 0, 0), area.StartSideLeft);
			Assert.Equal(new Vector3(3, 0, 0), area.StartSideRight);
			Assert.Equal(new Vector3(0, 0, 5), area.EndSideLeft);
			Assert.Equal(new Vector3(3, 0, 5), area.EndSideRight);
			Assert.True(area.BiDirectional);
		}
	}
}
