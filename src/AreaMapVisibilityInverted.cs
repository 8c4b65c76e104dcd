/*
 * Declares an empty subclass that inherits everything from AreaMapVisibility.
 */
using UnityEngine;

public class AreaMapVisibilityInverted : AreaMapVisibility
{
}
