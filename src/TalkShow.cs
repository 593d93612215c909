/*
 * Runs a talk show. The host blinks and alternates between talking with a flapping mouth and
 * pausing for applause or laughter, while one guest picked at Init nods. Init caches the
 * AudioSource and instantiates a random guest prefab under this transform, so each Init creates a
 * new guest. Activate starts the eye and talk coroutines and the guest's nodding.
 */
using UnityEngine;
using System.Collections;

public class TalkShow : TVScene {
	[SerializeField] private SpriteRenderer _hostMouth, _hostEyes;
	[SerializeField] private Sprite[] _eyesSprites;
	[SerializeField] private GameObject[] _guests;
	[SerializeField] private AudioClip[] _hostVoices;
	[SerializeField] private AudioClip _applauds, _laughs;
	
	private TalkShowGuest _guest;
	private float _curMouthTime, _curBlinkTime, _curTalkTime,
				  _blinkTime = 0.1f, _minMouthTime = 0.1f, _maxMouthTime = 0.3f,
				  _minBlinkTime = 0.8f, _maxBlinkTime = 3.0f, _applaudTime = 2.0f,
				  _minTalkTime = 2.0f, _maxTalkTime = 4.0f;
	private WaitForSeconds _blinkWait;
	private AudioSource _voiceSource;
	/// <summary>
	/// Handle to the running mouth coroutine, kept so the talk loop can stop just that one without
	/// ending the eye loop.
	/// </summary>
	private Coroutine _mouthCoroutine;

	//=================================================
	//						Init
	//=================================================
	public override void Init() {
		base.Init();
		_blinkWait = new WaitForSeconds(_blinkTime);
		_voiceSource 		= GetComponent <AudioSource> ();
		// Any prefab in _guests can be chosen; the chosen prefab must carry a TalkShowGuest
		// component.
		_guest = Instantiate(_guests [Random.Range(0, _guests.Length)]).GetComponent<TalkShowGuest> ();
		_guest.Init(transform);
	}
	
	//=================================================
	//					Public methods
	//=================================================
	public override void Activate() {
		base.Activate();
		StartCoroutine(_onEyesLook());
		StartCoroutine(_onTalk());
		_guest.Activate();	
	}
		
	public override void DestroyScene() {
		StopAllCoroutines();
		_guest.Deactivate();
		base.DestroyScene();
	}
	
	public override void MuteSound() {
		// Zeroing the volume keeps the clip playing, so unmuting resumes mid-clip.
		_voiceSource.volume = 0.0f;
	}

	public override void UnmuteSound() {
		_voiceSource.volume = 1.0f;
	}
	
	//=================================================
	//				Coroutines
	//=================================================
	private IEnumerator _onTalk() {
		float t = CoolMath.FZero;
		// Phases swap each time t wraps: a talk phase of 2 to 4 s, then a 2 s reaction. Example: a
		// 3 s talk turns into a reaction after about 3 s, then talk returns 2 s later with a new
		// clip and length.
		bool isTalking = true;
		_curTalkTime = Random.Range(_minTalkTime, _maxTalkTime);
		_mouthCoroutine = StartCoroutine(_onMouthOpen());
		_voiceSource.clip = _hostVoices [Random.Range(0, _hostVoices.Length)];
		_voiceSource.Play();
		while (true) {
			yield return null;
			t += Time.deltaTime / _curTalkTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				isTalking = !isTalking;
				if (!isTalking) {
					// Hides the mouth so the stopped toggle cannot leave it showing during the
					// reaction.
					_hostMouth.enabled = false;
					StopCoroutine(_mouthCoroutine);
					_curTalkTime = _applaudTime;
					_voiceSource.clip = CoolMath.FlipCoin() ? _applauds : _laughs;
					_voiceSource.Play();
				}
				else {
					_mouthCoroutine = StartCoroutine(_onMouthOpen());
					_curTalkTime = Random.Range(_minTalkTime, _maxTalkTime);
					_voiceSource.clip = _hostVoices [Random.Range(0, _hostVoices.Length)];
					_voiceSource.Play();
				}
			}
		}
	}
	
	private IEnumerator _onMouthOpen() {
		bool isOpenMouth = true;
		float t = CoolMath.FZero;
		_curMouthTime = Random.Range(_minMouthTime, _maxMouthTime);
		// The mouth starts shown, then flips between shown and hidden every 0.1 to 0.3 s.
		_hostMouth.enabled = isOpenMouth;
		while (true) {
			yield return null;
			t += Time.deltaTime / _curMouthTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				_curMouthTime = Random.Range(_minMouthTime, _maxMouthTime);
				isOpenMouth = !isOpenMouth;
				_hostMouth.enabled = isOpenMouth;
			}
		}	
	}
	
	private IEnumerator _onEyesLook() {
		float t = CoolMath.FZero;
		_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
		_hostEyes.sprite = _eyesSprites [CoolMath.Zero];
		while (true) {
			yield return null;
			t += Time.deltaTime / _curBlinkTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
				yield return StartCoroutine(_onEyesBlink());
			}
		}
	}
	
	private IEnumerator _onEyesBlink() {
		_hostEyes.sprite = _eyesSprites [CoolMath.One];
		yield return _blinkWait;
		_hostEyes.sprite = _eyesSprites [CoolMath.Zero];
	}
}
