/*
 * The four channels of a texture pixel in RGBA order, numbered 0 to 3.
 */
namespace Onyx
{
  public enum TextureChannel
  {
    R,
    G,
    B,
    A
  }
}
