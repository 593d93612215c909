/*
 * Shows an animated static screen. Activate starts the background sound and a coroutine that
 * cycles the static sprites every 0.1 s until DestroyScene stops both. Init must run first to
 * fetch the audio source.
 */
using System.Collections;
using UnityEngine;

public class Static : TVScene
{
	[SerializeField] private SpriteRenderer _static;
	[SerializeField] private Sprite[] _statics;

	private AudioSource _bgSource;
	private int _curStaticId;
	private float _staticTime = 0.1f;

	public override void Init()
	{
		base.Init();
		_bgSource = GetComponent<AudioSource>();
	}

	public override void Activate()
	{
		base.Activate();
		_bgSource.Play();
		StartCoroutine(_onStaticChange());
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public override void DestroyScene()
	{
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

	/// <summary>
	/// Changes static
	/// </summary>
	private IEnumerator _onStaticChange()
	{
		float t = CoolMath.FZero;
		_curStaticId = CoolMath.Zero;
		_static.sprite = _statics[_curStaticId];
		while (true)
		{
			yield return null;
			// A 0.05 s frame adds half a period here, and the leftover is kept when the sprite
			// changes.
			t += Time.deltaTime / _staticTime;
			if (t >= CoolMath.FOne)
			{
				t -= CoolMath.FOne;
				// Wraps to the first sprite; _statics must not be empty.
				_curStaticId = (_curStaticId + CoolMath.One) % _statics.Length;
				_static.sprite = _statics[_curStaticId];
			}
		}
	}
}
