// Stand-in for the UI widget kit's TweenScale: a tween of its object's scale; like its base, it keeps its factor and direction, nothing moves.
public class TweenScale : UITweener
{
}
