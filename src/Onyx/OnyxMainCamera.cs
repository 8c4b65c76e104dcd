using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// The camera the game renders the world with: the one tagged MainCamera.
  /// </summary>
  public static class OnyxMainCamera
  {
    public static Camera MainCamera
    {
      get { return Camera.main; }
    }
  }
}
