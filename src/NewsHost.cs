/*
 * Animates the studio anchor: mouth frames cycle, the eyes blink at random intervals, and a
 * picture appears on the screen behind after a pause. Init stores the end callback and builds the
 * reusable waits, so it must run before Activate. Activate starts the three coroutines and asks
 * GameHandler to call the end callback after 3 to 5 seconds.
 */
using UnityEngine;
using System.Collections;

public class NewsHost : MonoBehaviour {
	[SerializeField] private SpriteRenderer _eyes, _mouth, _screen;
	[SerializeField] private Sprite[] _mouthSprites, _eyesSprites, _screens;
			
	private float _curTime, _curMouthTime, _curBlinkTime,
				  _minTime  = 3.0f, _maxTime  = 5.0f,
				  _blinkTime = 0.1f, _minMouthTime = 0.1f, _maxMouthTime = 0.3f,
				  _minBlinkTime = 0.8f, _maxBlinkTime = 3.0f, _screenPauseTime = 1.0f;
	private System.Action _endCallback;
	private WaitForSeconds _blinkWait, _showScreenWait;

	//=================================================
	//						Init
	//=================================================
	public void Init(System.Action callback) {
		_endCallback = callback;
		_blinkWait = new WaitForSeconds(_blinkTime);
		_showScreenWait = new WaitForSeconds(_screenPauseTime);
	}
	
	//=================================================
	//					Public methods
	//=================================================
	public void Activate() {
		gameObject.SetActive(true);
		StartCoroutine(_onMouthOpen());
		StartCoroutine(_onEyesLook());
		// The screen stays hidden until _onShowScreen shows a new random picture one second later,
		// so the previous picture is not seen.
		_screen.enabled = false;
		StartCoroutine(_onShowScreen());
		_curTime = Random.Range(_minTime, _maxTime);
		GameHandler.instance.WaitForAction(_endCallback, _curTime);
	}

	public void Deactivate() {
		StopAllCoroutines();
		gameObject.SetActive(false);
	}
	
	//=================================================
	//				Coroutines
	//=================================================	
	private IEnumerator _onShowScreen() {
		yield return _showScreenWait;
		_screen.sprite = _screens [Random.Range(CoolMath.Zero, _screens.Length)];
		_screen.enabled = true;
	}
	private IEnumerator _onMouthOpen() {
		int mid = CoolMath.Zero;
		float t = CoolMath.FZero;
		_curMouthTime = Random.Range(_minMouthTime, _maxMouthTime);
		while (true) {
			yield return null;
			t += Time.deltaTime / _curMouthTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				_curMouthTime = Random.Range(_minMouthTime, _maxMouthTime);
				// Steps through the sprites in order; with 3 sprites the order is 1, 2, 0. Each
				// frame lasts a new random 0.1 to 0.3 s.
				mid = (mid + CoolMath.One) % _mouthSprites.Length;
				_mouth.sprite = _mouthSprites [mid];
			}
		}	
	}
	
	private IEnumerator _onEyesLook() {
		float t = CoolMath.FZero;
		_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
		// Element 0 is the resting sprite and element 1 the blink, so at least two entries are
		// needed. Setting 0 here also undoes a blink that Deactivate cut short.
		_eyes.sprite = _eyesSprites [CoolMath.Zero];
		while (true) {
			yield return null;
			t += Time.deltaTime / _curBlinkTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
				// Waiting on the nested coroutine pauses the interval count, so the 0.1 s blink is
				// not part of the gap between blinks.
				yield return StartCoroutine(_onEyesBlink());
			}
		}
	}
	
	private IEnumerator _onEyesBlink() {
		_eyes.sprite = _eyesSprites [CoolMath.One];
		yield return _blinkWait;
		_eyes.sprite = _eyesSprites [CoolMath.Zero];
	}
}
