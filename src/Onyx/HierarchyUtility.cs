using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Helper methods for interacting with the Unity's scene hierarchy.
  /// </summary>
  public static class HierarchyUtility
  {
    /// <summary>
    /// Counts the number of active children in the selected transform.
    /// </summary>
    /// <returns>The number of active children.</returns>
    /// <param name="target">Target transform.</param>
    public static int CountActiveChildren(Transform target)
    {
      int count = 0;
      for (int i = 0; i < target.childCount; ++i)
      {
        // activeSelf ignores the parents' state, so a child of an inactive parent still counts.
        if (target.GetChild(i).gameObject.activeSelf)
          count += 1;
      }
      return count;
    }

		/// <summary>
		/// Finds the child of some root transform.
		/// </summary>
		/// <returns>The target child, if found.</returns>
		/// <param name="root">Root transform to begin search.</param>
		/// <param name="path">Path leading to the target from the root.</param>
    public static Transform FindChild(Transform root, string path)
    {
      // An empty path yields one empty segment, which Transform.Find resolves to the root itself.
      string[] paths = path.Split('/');
      return FindChildRecursive(root, paths, 0);
    }

    private static Transform FindChildRecursive(Transform currentObject, string[] path, int currentIndex, bool repeat=false)
    {
      // If we reach the end, return the selected "currentObject"
      if (currentIndex >= path.Length)
        return currentObject;

      if (currentObject == null)
        return null;
      
      var currentPath = path[currentIndex];
      // "." jumps to the top-most ancestor and ".." goes up one level. A null parent ends the
      // search as not found.
      if (currentPath == ".")
        return FindChildRecursive(GetRootParent(currentObject), path, currentIndex + 1);
      else if (currentPath == "..")
        return FindChildRecursive(currentObject.parent, path, currentIndex + 1);

      // special multi-level wildcard
      if (currentPath == "*")
      {
        // "*" matches exactly one level below. The first child whose remaining path resolves wins.
        foreach (Transform child in currentObject)
        {
          var result = FindChildRecursive(child, path, currentIndex + 1);
          if (result != null)
            return result;
        }
        return null;
      }

      // deep single search
      if (currentPath == "**")
      {
        var direct = FindChildRecursive(currentObject, path, currentIndex + 1);
        if (direct != null)
          return direct;
        foreach (Transform child in currentObject)
        {
          // With repeat set, a miss on the following name steps back to "**" and searches deeper,
          // so matches at any depth are found depth-first.
          var result = FindChildRecursive(child, path, currentIndex + 1, true);
          if (result != null)
            return result;
        }
        return null;
      }

      var newTransform = currentObject.Find(path[currentIndex]);
      if (newTransform == null)
      {
        if (repeat)
          return FindChildRecursive(currentObject, path, currentIndex - 1, true);
        else
          return null;
      }
      else
        return FindChildRecursive(newTransform, path, currentIndex + 1);
    }

		/// <summary>
		/// Gets the oldest parent of a group of nested transforms.
		/// </summary>
		/// <returns>The root parent.</returns>
		/// <param name="transform">Transform to begin search.</param>
    public static Transform GetRootParent(Transform transform)
    {
      while (transform.parent != null)
      {
        transform = transform.parent;
      }
      return transform;
    }


  } // HierarchyUtility
} // namespace
