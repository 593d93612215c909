/*
 * Animates the reporter segment in front of one randomly chosen NewsBackground. Init stores the
 * end callback, initialises every background and builds the blink wait. Activate turns off all
 * backgrounds, turns one on, starts the eye and mouth coroutines and asks GameHandler to call the
 * end callback after 3 to 5 seconds. Deactivate stops the coroutines and turns off only the
 * background chosen last.
 */
using UnityEngine;
using System.Collections;

public class NewsReport : MonoBehaviour {
	[SerializeField] private NewsBackground[] _backgrounds;
	[SerializeField] private SpriteRenderer _mouth, _eyes;
	[SerializeField] private Sprite[] _mouthSprites, _eyesSprites;
	
	private float _minTime = 3.0f, _maxTime = 5.0f,
				  _curTime, _curMouthTime, _curBlinkTime,
				  _blinkTime = 0.1f, _minMouthTime = 0.1f, _maxMouthTime = 0.3f,
				  _minBlinkTime = 0.8f, _maxBlinkTime = 3.0f;
	private System.Action _endCallback;
	private WaitForSeconds _blinkWait;
	/// <summary>
	/// Index of the active background, kept so Deactivate can turn off just that one; it is 0 until
	/// the first Activate.
	/// </summary>
	private int _curBgId;

	//=================================================
	//						Init
	//=================================================
	public void Init(System.Action callback) {
		_endCallback = callback;
		for (int i = 0; i < _backgrounds.Length; i++) {
			_backgrounds [i].Init();
		}
		_blinkWait = new WaitForSeconds(_blinkTime);
	}
	
	//=================================================
	//					Public methods
	//=================================================
	public void Activate() {
		gameObject.SetActive(true);
		for (int i = 0; i < _backgrounds.Length; i++) {
			// Turning every background off first leaves only the newly chosen one running,
			// whatever state the last report left.
			_backgrounds [i].Deactivate();
		}
		// Integer Random.Range excludes its upper bound, so with 4 backgrounds this gives 0 to 3.
		_curBgId = Random.Range(0, _backgrounds.Length);
		_backgrounds [_curBgId].Activate();
		StartCoroutine(_onEyesLook());
		StartCoroutine(_onMouthOpen());
		_curTime = Random.Range(_minTime, _maxTime);
		GameHandler.instance.WaitForAction(_endCallback, _curTime);
	}

	public void Deactivate() {
		StopAllCoroutines();
		_backgrounds [_curBgId].Deactivate();
		gameObject.SetActive(false);
	}
	
	//=================================================
	//				Coroutines
	//=================================================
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
				mid = (mid + CoolMath.One) % _mouthSprites.Length;
				_mouth.sprite = _mouthSprites [mid];
			}
		}	
	}
	
	private IEnumerator _onEyesLook() {
		float t = CoolMath.FZero;
		_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
		_eyes.sprite = _eyesSprites [CoolMath.Zero];
		while (true) {
			yield return null;
			t += Time.deltaTime / _curBlinkTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
				// Blinks work as in NewsHost: the sprite at index 1 shows for 0.1 s, then index 0
				// returns, and the gap counter pauses meanwhile.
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
