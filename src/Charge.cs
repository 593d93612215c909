/*
 * Drives the charge phase of a scene. Init stores the end callback and this object's audio source,
 * so it must run before Activate, Deactivate or the mute methods, which all use _chargeSource.
 * Activate shows the object and starts three endless coroutines: one cycles the background
 * sprites, one cycles the fire sprites and one jitters the boy sideways. It then hands the
 * callback and _time to GameHandler.instance.WaitForAction and plays the charge sound. Deactivate
 * stops the coroutines and the sound and hides the object.
 */
using System.Collections;
using UnityEngine;

public class Charge : MonoBehaviour
{
	[SerializeField] private Transform _boy;
	[SerializeField] private SpriteRenderer _fire;
	[SerializeField] private SpriteRenderer _background;
	[SerializeField] private Sprite[] _bgSprites;
	[SerializeField] private Sprite[] _fireSprites;

	// Actual fields
	private float _time = 3f;
	/// <summary>
	/// Seconds each background sprite stays on screen; the fire and boy timers below work the same
	/// way with their own periods.
	/// </summary>
	private float _bgChangeTime = 0.2f;
	private float _fireChangeTime = 0.15f;
	private float _boyMoveTime = 0.1f;
	/// <summary>
	/// Half-width of the range that the boy's local x is drawn from.
	/// </summary>
	private float _boyPosDeltaX = 0.25f;
	private int _curBgId;
	private AudioSource _chargeSource;
	private System.Action _endCallback;

	/// <summary>
	/// Init callback
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Init(System.Action callback)
	{
		_endCallback = callback;
		_chargeSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Activate charge
	/// </summary>
	public void Activate()
	{
		gameObject.SetActive(true);
		// These coroutines never end on their own; only the StopAllCoroutines call in Deactivate
		// halts them.
		StartCoroutine(_onChangeBackground());
		StartCoroutine(_onChangeFire());
		StartCoroutine(_onMoveBoy());
		GameHandler.instance.WaitForAction(_endCallback, _time);
		_chargeSource.Play();
	}

	/// <summary>
	/// Deactivate charge
	/// </summary>
	public void Deactivate()
	{
		StopAllCoroutines();
		_chargeSource.Stop();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Mute the sound.
	/// </summary>
	public void MuteSound()
	{
		_chargeSource.volume = 0.0f;
	}

	/// <summary>
	/// Unmute the sound.
	/// </summary>
	public void UnmuteSound()
	{
		_chargeSource.volume = 1.0f;
	}

	/// <summary>
	/// Infinity loop of changing background
	/// </summary>
	private IEnumerator _onChangeBackground()
	{
		float t = CoolMath.FZero;

		_curBgId = CoolMath.Zero;
		_background.sprite = _bgSprites[_curBgId];

		// Loop
		while (true)
		{
			yield return null;
			// t counts elapsed periods. A 0.05 s frame adds 0.05 / 0.2 = 0.25, so the sprite
			// advances about every fourth such frame. Subtracting instead of zeroing keeps the
			// leftover fraction, so uneven frames do not stretch the cycle.
			t += Time.deltaTime / _bgChangeTime;
			if (t >= CoolMath.FOne)
			{
				t -= CoolMath.FOne;
				// The modulo wraps back to the first sprite after the last one.
				_curBgId = (_curBgId + CoolMath.One) % _bgSprites.Length;
				_background.sprite = _bgSprites[_curBgId];
			}
		}
	}

	/// <summary>
	/// Infinity loop of changing fire
	/// </summary>
	private IEnumerator _onChangeFire()
	{
		float t = CoolMath.FZero;

		// Id of cur fire
		int curId = CoolMath.Zero;
		_fire.sprite = _fireSprites[curId];

		// Loop
		while (true)
		{
			yield return null;
			t += Time.deltaTime / _fireChangeTime;
			if (t >= CoolMath.FOne)
			{
				t -= CoolMath.FOne;
				curId = (curId + CoolMath.One) % _fireSprites.Length;
				_fire.sprite = _fireSprites[curId];
			}
		}
	}

	/// <summary>
	/// Moves boy
	/// </summary>
	private IEnumerator _onMoveBoy()
	{
		float t = CoolMath.FZero;
		// Only x is replaced on each tick, so y and z keep the values the boy had when the
		// coroutine started.
		Vector3 pos = _boy.localPosition;

		// Loop
		while (true)
		{
			yield return null;
			t += Time.deltaTime / _boyMoveTime;
			if (t >= CoolMath.FOne)
			{
				t -= CoolMath.FOne;
				// The float overload of Random.Range includes both ends, so x lands in [-0.25,
				// 0.25].
				pos.x = Random.Range(-_boyPosDeltaX, _boyPosDeltaX);
				_boy.localPosition = pos;
			}
		}
	}
}
