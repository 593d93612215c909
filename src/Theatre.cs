/*
 * Plays a looping stage act. The curtain opens, the wizard and dragon animate with a voice clip,
 * and after a random 4 to 6 s the curtain closes to applause; a new act starts after a 1.5 s
 * pause. StartPlay and EndPlay form the cycle, linked by a GameHandler timer and the curtain-close
 * coroutine. The clouds bob and the dragon blinks in coroutines started only on the first act. One
 * AudioSource carries background music for battle acts, the other voices and applause.
 */
using UnityEngine;
using System.Collections;

public class Theatre : TVScene {
	[SerializeField] private Transform _scene;
	[SerializeField] private Transform[] _clouds;
	[SerializeField] private Animation _wizardAnimation;
	[SerializeField] private Animation _dragonAnimation;
	[SerializeField] private SpriteRenderer _dragonEyes;
	[SerializeField] private Transform _curtain;
	[SerializeField] private AnimationCurve _curtainCurve;
	[SerializeField] private AnimationCurve _cloudCurve;
	[SerializeField] private Sprite[] _dragonEyesSprites;
	[SerializeField] private AudioClip _applause;
	[SerializeField] private AudioClip[] _talkVoices, _battleVoices;
	
	/// <summary>
	/// StartPlay pairs index 0, the idle pose, with talk voices, and index 1 with battle voices
	/// plus background music.
	/// </summary>
	private string[] _wizardAnimationNames = new string[2] {"Wizard@Idle", "Wizard@Cast"};
	private float _curBlinkTime, _curPlayTime,
				  _minCloudTime  = 2.0f, _maxCloudTime  = 4.0f, _cloudDelta = 0.5f,
				  _curtainOpenTime = 1.7f, _curtainCloseTime = 1.0f,
				  _curtainDelta = 8.0f, _minPlayTime = 4.0f, _maxPlayTime = 6.0f, _playPauseTime = 1.5f,
				  _blinkTime = 0.1f, _minBlinkTime = 0.8f, _maxBlinkTime = 3.0f;
	/// <summary>
	/// The closed and open curtain heights differ by 8, matching _curtainDelta, so a curve running
	/// from 0 to 1 moves the curtain exactly between them.
	/// </summary>
	private Vector3 _curtainOpenPos	 = new Vector3( 0.0f, 15.0f);
	private Vector3 _curtainClosePos = new Vector3( 0.0f,  7.0f);
	private WaitForSeconds _blinkWait, _playPauseWait;
	private AudioSource _bgSource, _voiceSource;
	// Set once the cloud and eye loops run; they go on across acts until DestroyScene stops them.
	private bool _isLooping;
	
	//=================================================
	//						Init
	//=================================================
	public override void Init() {
		base.Init();
		_blinkWait = new WaitForSeconds(_blinkTime);		
		_playPauseWait = new WaitForSeconds(_playPauseTime);
		// The order of the AudioSource components on the object decides which one is music and
		// which is voice; at least two are needed.
		_bgSource 	 = GetComponents <AudioSource> () [0];
		_voiceSource = GetComponents <AudioSource> () [1];
	}
	
	//=================================================
	//					Public methods
	//=================================================
	public override void Activate() {
		base.Activate();
		StartPlay();
	}

	public override void DestroyScene() {
		StopAllCoroutines();
		_voiceSource.Stop();
		_bgSource.Stop();
		base.DestroyScene();
	}
	
	public override void MuteSound() {
		_voiceSource.volume = 0.0f;
		_bgSource.volume = 0.0f;
	}

	public override void UnmuteSound() {
		_voiceSource.volume = 1.0f;
		_bgSource.volume = 1.0f;
	}
	
	//=================================================
	//					Events handler
	//=================================================	
	private void StartPlay() {
		_curPlayTime = Random.Range(_minPlayTime, _maxPlayTime);
		Vector3 scale = _scene.localScale;
		// The integer range gives 0 or 1, so the stage is mirrored horizontally about half the
		// time.
		scale.x = Random.Range(0, 2) == 1 ? 1 : -1;
		_scene.localScale = scale;
		// On later acts _isLooping is already true, so the loop body does not run and each cloud
		// keeps just one coroutine.
		for (int i = 0; i < _clouds.Length && !_isLooping; i++) {
			StartCoroutine(_onCloudMove(_clouds[i], Random.Range(_minCloudTime, _maxCloudTime)));		
		}
		int id = Random.Range(0, _wizardAnimationNames.Length);
		_wizardAnimation.Play(_wizardAnimationNames[id]);
		_dragonAnimation.Play();
		if (id == 0) {
			_voiceSource.clip = _talkVoices [Random.Range(0, _talkVoices.Length)];
			_voiceSource.Play();
		}
		else {
			_voiceSource.clip = _battleVoices [Random.Range(0, _battleVoices.Length)];
			_voiceSource.Play();
			_bgSource.Play();
		}
		StartCoroutine(_onCurtainOpen());
		if (!_isLooping) {
			StartCoroutine(_onEyesLook());
		}
		_isLooping = true;
		// EndPlay fires after the chosen play time; the cycle goes on only if _isActive holds at
		// that moment.
		GameHandler.instance.WaitForAction(EndPlay, _curPlayTime);
	}
	
	private void EndPlay() {
		// When _isActive is false, the handler does nothing, so the curtain does not close and no
		// new act starts.
		if (_isActive) {
			_bgSource.Stop();
			_voiceSource.clip = _applause;
			_voiceSource.Play();
			StartCoroutine(_onCurtainClose());
		}
	}

	//=================================================
	//				Coroutines
	//=================================================	
	private IEnumerator _onCloudMove(Transform c, float time) {
		float t = CoolMath.FZero;
		float sign = CoolMath.FlipCoin() ? 1.0f : -1.0f;
		Vector3 pos = c.localPosition;
		while (true) {
			yield return null;
			t += Time.deltaTime / time;
			if (t > CoolMath.FOne) {
				t -= CoolMath.FOne;
			}
			// The offset is (curve - 0.5) * 0.5; curve values 0 and 1 give -0.25 and +0.25 around
			// the start position, flipped by sign.
			c.localPosition = pos + sign * Vector3.up * (_cloudCurve.Evaluate(t) - CoolMath.Half) * _cloudDelta;
		}
	}
	
	private IEnumerator _onCurtainOpen() {
		float t = CoolMath.FZero;
		while (t < CoolMath.FOne) {
			yield return null;
			t += Time.deltaTime / _curtainOpenTime;
			if (t > CoolMath.FOne) {
				t = CoolMath.FOne;
			}
			// Example: a curve value of 0.5 places the curtain at y = 7 + 4 = 11, halfway between
			// closed and open.
			_curtain.localPosition = _curtainClosePos + Vector3.up * _curtainCurve.Evaluate(t) * _curtainDelta;
		}
	}
	
	private IEnumerator _onCurtainClose() {
		float t = CoolMath.FZero;
		while (t < CoolMath.FOne) {
			yield return null;
			t += Time.deltaTime / _curtainCloseTime;
			if (t > CoolMath.FOne) {
				t = CoolMath.FOne;
			}
			// Mirrors the opening: the curtain moves down from y = 15 by the curve value times 8,
			// ending at 7 when the curve ends at 1.
			_curtain.localPosition = _curtainOpenPos - Vector3.up * _curtainCurve.Evaluate(t) * _curtainDelta;
		}
		yield return _playPauseWait;
		// Restarts the cycle; the cloud and eye coroutines of the first act keep running, and
		// StopAllCoroutines in DestroyScene is what ends them.
		StartPlay();
	}	
	private IEnumerator _onEyesLook() {
		float t = CoolMath.FZero;
		_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
		_dragonEyes.sprite = _dragonEyesSprites [CoolMath.Zero];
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
		_dragonEyes.sprite = _dragonEyesSprites [CoolMath.One];
		yield return _blinkWait;
		_dragonEyes.sprite = _dragonEyesSprites [CoolMath.Zero];
	}
}
