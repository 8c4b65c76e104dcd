/// <summary>
/// The result of a noise method at one point.
/// </summary>
public struct NoiseSample
{
}
