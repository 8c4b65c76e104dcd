namespace Onyx
{
  /// <summary>
  /// A behaviour with one live instance, reachable through Instance while it exists.
  /// </summary>
  public class SingletonBehavior<T> : OnyxBehavior where T : SingletonBehavior<T>
  {
    public static T Instance { get; private set; }

    protected override void OnyxAwake()
    {
      base.OnyxAwake();
      Instance = (T)this;
    }

    protected override void OnyxDestroy()
    {
      if (Instance == this)
      {
        Instance = null;
      }
      base.OnyxDestroy();
    }
  }
}
