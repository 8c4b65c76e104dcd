/*
 * Relays each engine message to an empty protected virtual hook, so subclasses override the hooks
 * instead of declaring the engine methods. Because every hook is empty, an override may skip
 * calling base; the populator above still calls base.OnyxStart first.
 */
using UnityEngine;

namespace Onyx
{
  /// <summary>
  /// Base behaviour of the game's components: the engine's messages are relayed to overridable hooks.
  /// Awake runs InitializeDefaultValues, Preactivate, CacheComponents and then OnyxAwake.
  /// </summary>
  public class OnyxBehavior : MonoBehaviour
  {
    private void Awake()
    {
      InitializeDefaultValues();
      Preactivate();
      CacheComponents();
      OnyxAwake();
    }

    private void Start()
    {
      OnyxStart();
    }

    private void OnEnable()
    {
      OnyxEnable();
    }

    private void OnDisable()
    {
      OnyxDisable();
    }

    private void OnDestroy()
    {
      OnyxDestroy();
    }

    /// <summary>
    /// Every subclass receives Update and LateUpdate each frame, even when it overrides neither
    /// hook.
    /// </summary>
    private void Update()
    {
      OnyxUpdate();
    }

    private void LateUpdate()
    {
      OnyxLateUpdate();
    }

    /// <summary>
    /// OnValidate is an editor message, so OnyxValidate runs when serialized values change in the
    /// editor.
    /// </summary>
    private void OnValidate()
    {
      OnyxValidate();
    }

    protected virtual void InitializeDefaultValues()
    {
    }

    protected virtual void Preactivate()
    {
    }

    /// <summary>
    /// Public, unlike the other steps, so other code can call it outside Awake.
    /// </summary>
    public virtual void CacheComponents()
    {
    }

    protected virtual void OnyxAwake()
    {
    }

    protected virtual void OnyxStart()
    {
    }

    protected virtual void OnyxEnable()
    {
    }

    protected virtual void OnyxDisable()
    {
    }

    protected virtual void OnyxDestroy()
    {
    }

    protected virtual void OnyxUpdate()
    {
    }

    protected virtual void OnyxLateUpdate()
    {
    }

    protected virtual void OnyxValidate()
    {
    }
  }
}
