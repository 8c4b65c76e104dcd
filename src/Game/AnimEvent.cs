namespace Game
{
	/// <summary>
	/// The animation events the AnimationController forwards; Last counts them.
	/// </summary>
	public enum AnimEvent
	{
		Hit,
		Footstep,
		Audio,
		Jostle,
		HitReact,
		CancelStart,
		CancelEnd,
		TargetableToggle,
		PlayFX,
		Sheathe,
		Unsheathe,
		ScreenShake,
		IncomingAttack,
		ExitController,
		GoVisible,
		GoInvisible,
		AttachTarget,
		DetachTarget,
		VFX,
		Parry,
		ToggleOcclusion,
		EquipProps,
		PropVFX,
		GlobalScript,
		TriggerScript,
		JumpStart,
		OverrideTeleport,
		GrappleHit,
		TargetableOn,
		TargetableOff,
		Last
	}
}
