namespace Game
{
	/// <summary>
	/// Plays the sounds of status effects as they activate, end, trigger and proc. The audio engine
	/// plays nothing, so the sounds are asked for and not heard.
	/// </summary>
	public sealed class StatusEffectAudioManager
	{
		private static readonly StatusEffectAudioManager s_instance = new StatusEffectAudioManager();

		public static StatusEffectAudioManager Instance
		{
			get { return s_instance; }
		}

		public void PlayActivate(StatusEffectInstance statusEffect)
		{
		}

		public void PlayDeactivate(StatusEffectInstance statusEffect)
		{
		}

		public void PlayTriggerOn(StatusEffectInstance statusEffect)
		{
		}

		public void PlayTriggerOff(StatusEffectInstance statusEffect)
		{
		}

		public void PlayProc(StatusEffectInstance statusEffect)
		{
		}
	}
}
