using UnityEngine;

/// <summary>
/// Fighting channel that loops charge, then fight, then charge, with each part handing over through
/// its end callback.
/// </summary>
public class Shounen : TVScene
{
	[SerializeField] private Charge _charge;
	[SerializeField] private ShounenFight _fight;

	/// <summary>
	/// Init the scene
	/// </summary>
	public override void Init()
	{
		base.Init(); 		// Automatically set _isActive as false

		// Init its parts
		_charge.Init(OnChargeEnd);
		_fight.Init(OnFightEnd);
	}

	/// <summary>
	/// Active the scene
	/// </summary>
	public override void Activate()
	{
		base.Activate(); 		// Automatically set _isActive as true

		// First - charge
		_fight.Deactivate();
		_charge.Activate();
	}

	/// <summary>
	/// Destroy the scene
	/// </summary>
	public override void DestroyScene()
	{
		StopAllCoroutines();
		_fight.Deactivate();
		_charge.Deactivate();
		base.DestroyScene();
	}

	/// <summary>
	/// Mute the sounds.
	/// </summary>
	public override void MuteSound()
	{
		_charge.MuteSound();
		_fight.MuteSounds();
	}

	/// <summary>
	/// Unmute the sounds.
	/// </summary>
	public override void UnmuteSound()
	{
		_charge.UnmuteSound();
		_fight.UnmuteSounds();
	}

	/// <summary>
	/// On end - deactivate, activate other state
	/// </summary>
	private void OnChargeEnd()
	{
		// The delayed callback can still fire after the scene is destroyed, so it is ignored
		// unless the scene is active.
		if (_isActive)
		{
			_charge.Deactivate();
			_fight.Activate();
		}
	}

	/// <summary>
	/// On end - deactivate, activate other state
	/// </summary>
	private void OnFightEnd()
	{
		if (_isActive)
		{
			_fight.Deactivate();
			_charge.Activate();
		}
	}
}
