using System.Collections.Generic;

namespace Onyx
{
  /// <summary>
  /// The audio that runs across levels, such as music, and the global audio parameters that steer
  /// it. The audio engine plays nothing; the parameters are kept.
  /// </summary>
  public class GlobalAudioManager : SingletonBehavior<GlobalAudioManager>
  {
    private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

    public void SetParameter(string parameter, float value)
    {
      m_parameters[parameter] = value;
    }

    /// <summary>
    /// The value last set for the parameter; 0 when it was never set.
    /// </summary>
    public float GetParameter(string parameter)
    {
      float value;
      return m_parameters.TryGetValue(parameter, out value) ? value : 0f;
    }
  }
}
