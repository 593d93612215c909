using UnityEngine;

/// <summary>
/// Technical works channel: a still screen with background sound only.
/// </summary>
public class TechnicalWorks : TVScene
{
	private AudioSource _bgSource;

	public override void Init()
	{
		base.Init();
		// Expects exactly one AudioSource on the object.
		_bgSource = GetComponent<AudioSource>();
	}

	public override void Activate()
	{
		base.Activate();
		_bgSource.Play();
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public override void DestroyScene()
	{
		// There are no coroutines of its own here, so stopping them changes nothing but keeps it
		// in line with the other scenes.
		StopAllCoroutines();
		_bgSource.Stop();
		base.DestroyScene();
	}
	
	/// <summary>
	/// Mute the sound.
	/// </summary>
	public override void MuteSound()
	{
		_bgSource.volume = 0.0f;
	}

	/// <summary>
	/// Unmute the sound.
	/// </summary>
	public override void UnmuteSound()
	{
		_bgSource.volume = 1.0f;
	}
}
