// Stand-in for the UI widget kit's IUIWidget: what a layout anchor or stretch can follow.
public interface IUIWidget
{
}
