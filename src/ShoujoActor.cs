/*
 * Animates one talking character. While it is active, it toggles the mouth sprite at random short
 * intervals and cycles a set of highlight sprites. That cycle pauses for random blinks that swap
 * the open eyes for closed ones. Init parents the object under the given transform and builds the
 * reusable blink wait, so it must run before Activate. Activate resets the eyes and highlights and
 * starts the two endless coroutines; Deactivate stops them and hides the object.
 */
using System.Collections;
using UnityEngine;

public class ShoujoActor : MonoBehaviour
{
	[SerializeField] private SpriteRenderer _mouth;
	[SerializeField] private SpriteRenderer _openEyes;
	[SerializeField] private SpriteRenderer _closedEyes;
	[SerializeField] private SpriteRenderer[] _hlights;

	private const float _blinkTime = 0.1f;
	private const float _hlightTime = 0.3f;
	private const float _minMouthTime = 0.1f;
	private const float _maxMouthTime = 0.3f;
	private const float _minBlinkTime = 0.8f;
	private const float _maxBlinkTime = 3.0f;

	private float _curMouthTime;
	private float _curBlinkTime;
	private int _curHlightId;
	private WaitForSeconds _blinkWait;

	/// <summary>
	/// Init yeah
	/// </summary>
	/// <param name="t">Parent transform.</param>
	public void Init(Transform t)
	{
		transform.parent = t;
		_blinkWait = new WaitForSeconds(_blinkTime);
	}

	/// <summary>
	/// Active this actor
	/// </summary>
	public void Activate()
	{
		gameObject.SetActive(true);
		// The visible state is reset here because Deactivate can stop a blink partway, leaving the
		// eyes closed or a highlight lit.
		_closedEyes.enabled = false;
		_openEyes.enabled = true;
		for (int i = 0; i < _hlights.Length; i++)
			_hlights[i].enabled = false;
		StartCoroutine(_onMouthOpen());
		StartCoroutine(_onEyesLook());
	}

	/// <summary>
	/// Deactivate this actor
	/// </summary>
	public void Deactivate()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	// Opens & closes mouth
	private IEnumerator _onMouthOpen()
	{
		float t = CoolMath.FZero;

		// Random start time
		_curMouthTime = Random.Range(_minMouthTime, _maxMouthTime);

		// Infinity loop
		while (true)
		{
			yield return null;

			t += Time.deltaTime / _curMouthTime;
			if (t >= CoolMath.FOne)
			{
				t -= CoolMath.FOne;
				_curMouthTime = Random.Range(_minMouthTime, _maxMouthTime);
				// Toggling gives a random open/closed rhythm of 0.1 to 0.3 s per state.
				_mouth.enabled = !_mouth.enabled;
			}
		}
	}

	// Changes direction of eyes, blinks
	private IEnumerator _onEyesLook()
	{
		float t = CoolMath.FZero;
		float ht = CoolMath.FZero;

		// Get first change eyes time
		_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
		_curHlightId = CoolMath.Zero;
		_hlights[_curHlightId].enabled = true;

		// Infinity loop
		while (true)
		{
			yield return null;

			// Update "blinking" timer
			t += Time.deltaTime / _curBlinkTime;

			// Check for blinking
			if (t >= CoolMath.FOne)
			{
				// The blink below is awaited, so the highlight timer also stops during the 0.1 s
				// blink and no highlight switches while the eyes are closed.
				t -= CoolMath.FOne;
				_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);

				// Run blinking coroutine
				yield return StartCoroutine(_onEyesBlink());
			}

			// Update hlight timer
			ht += Time.deltaTime / _hlightTime;
			if (ht >= CoolMath.FOne)
			{
				ht -= CoolMath.FOne;
				_hlights[_curHlightId].enabled = false;
				// Cycles the highlights in order and wraps; _hlights must not be empty.
				_curHlightId = (_curHlightId + CoolMath.One) % _hlights.Length;
				_hlights[_curHlightId].enabled = true;
			}
		}
	}

	// Blink
	private IEnumerator _onEyesBlink()
	{
		_closedEyes.enabled = true;
		_openEyes.enabled = false;
		// The same _curHlightId is used at both ends. The look coroutine is suspended during the
		// blink, so the index cannot change in between.
		_hlights[_curHlightId].enabled = false;

		// Wait & re-enable eyes
		yield return _blinkWait;
		_closedEyes.enabled = false;
		_openEyes.enabled = true;
		_hlights[_curHlightId].enabled = true;
	}
}
