using UnityEngine;

/// <summary>
/// Marks an object that shows on the area map only once its spot has been seen.
/// </summary>
public class AreaMapVisibility : MonoBehaviour
{
}
