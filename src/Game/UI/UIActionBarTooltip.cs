namespace Game.UI
{
	/// <summary>
	/// The plain text tooltip of the HUD's widgets.
	/// </summary>
	public class UIActionBarTooltip : UIBaseTooltip
	{
		public static UIActionBarTooltip Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public static void GlobalShow(UIWidget target, string text)
		{
			Show(Instance, target, text);
		}
	}
}
