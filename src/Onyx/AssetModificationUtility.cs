using UnityEngine;
using UnityEngine.SceneManagement;

namespace Onyx
{
	/// <summary>
	/// Helper methods for interacting with UnityEditor.AssetModificationUtility
	/// <note>Ideally this class ISN'T compiled in builds.</note>
	/// </summary>
	public static class AssetModificationUtility
	{
		/// <summary>
		/// Semantic sugar for calling SetDirty on multiple objects.
		/// </summary>
		/// <param name="objs">Objects to set dirty.</param>
		public static void SetDirty(Object[] objs)
		{
			// Each element goes through the single-object overload, so a null array throws before
			// anything is marked, and an empty array does nothing.
			for (int i = 0; i < objs.Length; ++i)
				AssetModificationUtility.SetDirty(objs[i]);
		}

		/// <summary>
		/// Semantic sugar for calling EditorUtility.SetDirty. Also calls SetSceneOfObjectDirty for Components or GameObjects.
		/// </summary>
		/// <param name="obj">Object to set dirty.</param>
		public static void SetDirty(Object obj)
		{
		}

		/// <summary>
		/// Set dirty the scene that owns some object.
		/// </summary>
		/// <param name="obj">Object that must have a Scene. </param>
		public static void SetSceneOfObjectDirty(Object obj)
		{
		}

		/// <summary>
		/// Mark scene as dirty.
		/// </summary>
		/// <param name="scene">SceneManagement.Scene to set dirty.</param>
		public static void SetSceneDirty(Scene scene)
		{
		}
	} // AssetModificationUtility
} // namespace
