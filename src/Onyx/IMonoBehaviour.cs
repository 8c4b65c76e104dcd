using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// The parts of a behaviour that are reachable through an interface it implements.
  /// </summary>
  public interface IMonoBehaviour
  {
    bool enabled { get; set; }

    string name { get; set; }

    GameObject gameObject { get; }

    Transform transform { get; }
  }
}
