/*
 * Plays the fight phase. Activate shows the frame with a random horizontal flip and rotation,
 * starts its animation and background sound, and starts an endless background sprite cycle. It
 * also plays a random voice line with a bang sound 1.3 s later, and asks GameHandler.instance to
 * run the end callback after _time. Init must run first because it fetches the three audio sources
 * and builds the bang wait. Deactivate stops the coroutines and all three sounds and hides the
 * object.
 */
using System.Collections;
using UnityEngine;

public class ShounenFight : MonoBehaviour
{
	[SerializeField] private Transform _frame;
	[SerializeField] private SpriteRenderer _background;
	[SerializeField] private Sprite[] _bgSprites;
	[SerializeField] private AudioClip[] _voices;

	private float _time = 2.0f;
	private float _bgChangeTime = 0.3f;
	private float _bangTime = 1.3f;

	private AudioSource _voiceSource;
	private AudioSource _bangSource;
	private AudioSource _bgSource;

	private WaitForSeconds _bangWait;
	private System.Action _endCallback;

	/// <summary>
	/// Init callback
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Init(System.Action callback)
	{
		_endCallback = callback;
		// The audio sources are taken by component order: voice, bang, then background.
		_voiceSource = GetComponents<AudioSource>()[0];
		_bangSource = GetComponents<AudioSource>()[1];
		_bgSource = GetComponents<AudioSource>()[2];
		_bangWait = new WaitForSeconds(_bangTime);
	}
	
	/// <summary>
	/// Activate choats
	/// </summary>
	public void Activate()
	{
		gameObject.SetActive(true);
		Vector3 a = Vector3.one;
		a.x = CoolMath.FlipCoin() ? 1f : -1f;
		_frame.localScale = a;
		// A random angle in degrees around z; together with the flip, this varies the framing on
		// every activation.
		_frame.localEulerAngles = Vector3.forward * Random.Range(0f, 360f);
		StartCoroutine(_onBackgroundChange());
		_frame.GetComponent<Animation>().Play();
		_bgSource.Play();
		StartCoroutine(_onPlaySounds());
		GameHandler.instance.WaitForAction(_endCallback, _time);
	}

	/// <summary>
	/// Deactivate choats
	/// </summary>
	public void Deactivate()
	{
		StopAllCoroutines();
		_voiceSource.Stop();
		_bangSource.Stop();
		_bgSource.Stop();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Mute the sounds.
	/// </summary>
	public void MuteSounds()
	{
		_voiceSource.volume = 0.0f;
		_bangSource.volume = 0.0f;
		_bgSource.volume = 0.0f;
	}

	/// <summary>
	/// Unmute the sounds.
	/// </summary>
	public void UnmuteSounds()
	{
		_voiceSource.volume = 1.0f;
		_bangSource.volume = 1.0f;
		_bgSource.volume = 1.0f;
	}

	/// <summary>
	/// Plays the sounds.
	/// </summary>
	private IEnumerator _onPlaySounds()
	{
		_voiceSource.clip = _voices[Random.Range(0, _voices.Length)];
		_voiceSource.Play();
		// If Deactivate runs within 1.3 s of activation, StopAllCoroutines cancels the bang.
		yield return _bangWait;
		_bangSource.Play();
	}

	/// <summary>
	/// On background change.
	/// </summary>
	private IEnumerator _onBackgroundChange()
	{
		float t = CoolMath.FZero;
		int curId = CoolMath.Zero;
		_background.sprite = _bgSprites[curId];
		while (true)
		{
			yield return null;
			t += Time.deltaTime / _bgChangeTime;
			if (t >= CoolMath.FOne)
			{
				t -= CoolMath.FOne;
				// Wraps to the first background sprite after the last one.
				curId = (curId + CoolMath.One) % _bgSprites.Length;
				_background.sprite = _bgSprites[curId];
			}
		}
	}
}
