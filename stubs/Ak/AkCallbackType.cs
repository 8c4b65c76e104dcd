// Stand-in for the audio middleware's AkCallbackType: the kind of a sound callback; nothing raises one here.
public enum AkCallbackType
{
}
