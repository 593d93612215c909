/*
 * Runs an endless nature scene in which one animal at a time, a fox or a bird picked by coin flip,
 * crosses the frame. ShowAnimal rolls the per-crossing values (stay time, appear delay, direction)
 * into shared fields and starts one appearance coroutine. That coroutine moves the animal, may
 * pause it to run _onEyesLook, and calls ShowAnimal again when it is done, which keeps the cycle
 * going. Init must run first so the blink wait and both audio sources exist. DestroyScene stops
 * all coroutines and both sounds.
 */
using System.Collections;
using UnityEngine;

public class Nature : TVScene
{
	[SerializeField] private Transform _fox;
	[SerializeField] private Transform _bird;
	[SerializeField] private SpriteRenderer _foxEyes;
	[SerializeField] private SpriteRenderer _birdEyes;
	[SerializeField] private SpriteRenderer _birdWing;
	[SerializeField] private Sprite[] _foxEyesSprites;
	[SerializeField] private Sprite[] _birdEyesSprites;
	[SerializeField] private Sprite _birdWalkWings;
	[SerializeField] private Sprite[] _birdFlyWings;
	[SerializeField] private AnimationCurve _birdAppearCurve;
	[SerializeField] private AnimationCurve _birdDisappearCurve;
	[SerializeField] private AudioClip _foxSound;
	[SerializeField] private AudioClip _crowSound;

	// Sets
	private float _borderX = 10f;
	private float _minBorderY = -3.5f;
	private float _maxBorderY = 1f;
	private float _birdStartY = 7f;
	private float _walkTime = 6f;
	private float _minFlyTime = 2f;
	private float _maxFlyTime = 3f;
	private float _minStayTime = 2f;
	private float _maxStayTime = 5f;
	private float _maxAppearTime = 8f;
	private float _blinkTime = 0.1f;
	private float _minBlinkTime = 0.8f;
	private float _maxBlinkTime = 3.0f;
	private float _birdFlyAnimTime = 0.2f;

	// Vars
	private float _minAppearTime;
	private float _curStayTime;
	private float _curAppearTime;
	private float _curBlinkTime;
	/// <summary>
	/// Sign of travel, set to CoolMath.FOne or its negation. It multiplies the start and end x
	/// values and the sprite's x scale.
	/// </summary>
	private float _curDir;
	private bool _isStaying;
	private AudioSource _bgSource;
	private AudioSource _sfxSource;
	/// <summary>
	/// Rebuilt in every ShowAnimal call because the delay changes per crossing, while _blinkWait is
	/// built once in Init and reused.
	/// </summary>
	private WaitForSeconds _curAppearWait;
	private WaitForSeconds _blinkWait;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Init()
	{
		base.Init(); 		// Automatically set _isActive as false
		_blinkWait = new WaitForSeconds(_blinkTime);
		// The audio sources are taken by component order: the first plays the background loop, the
		// second the animal sounds.
		_bgSource = GetComponents<AudioSource>()[0];
		_sfxSource = GetComponents<AudioSource>()[1];
	}

	/// <summary>
	/// Active this scene
	/// </summary>
	public override void Activate()
	{
		base.Activate(); 		// Automatically set _isActive as true
		_bgSource.Play();
		ShowAnimal();
	}

	/// <summary>
	/// Destroy this scene
	/// </summary>
	public override void DestroyScene()
	{
		StopAllCoroutines();
		_sfxSource.Stop();
		_bgSource.Stop();
		base.DestroyScene();
	}

	/// <summary>
	/// Mute the sounds.
	/// </summary>
	public override void MuteSound()
	{
		_bgSource.volume = 0.0f;
		_sfxSource.volume = 0.0f;
	}

	/// <summary>
	/// Unmute the sounds.
	/// </summary>
	public override void UnmuteSound()
	{
		_bgSource.volume = 1.0f;
		_sfxSource.volume = 1.0f;
	}

	/// <summary>
	/// Shows the animal
	/// </summary>
	private void ShowAnimal()
	{
		_curStayTime = Random.Range(_minStayTime, _maxStayTime);
		_curAppearTime = Random.Range(_minAppearTime, _maxAppearTime);
		_curDir = CoolMath.FlipCoin() ? CoolMath.FOne : -CoolMath.FOne;
		_curAppearWait = new WaitForSeconds(_curAppearTime);
		
		// Fox or bird?
		if (CoolMath.FlipCoin())
		{
			// Is fox
			_bird.gameObject.SetActive(false);
			_fox.gameObject.SetActive(true);
			StartCoroutine(_onFoxAppear());
		}
		else
		{
			// Is bird
			_bird.gameObject.SetActive(true);
			_fox.gameObject.SetActive(false);
			StartCoroutine(_onBirdAppear());
		}
	}

	/// <summary>
	/// Appears the fox & run out into other side
	/// </summary>
	private IEnumerator _onFoxAppear()
	{
		_sfxSource.clip = _foxSound;
		float t = CoolMath.FZero;
		Vector3 pos = Vector3.zero;
		Vector3 s = Vector3.one;
		// A coin flip decides whether this fox stops partway to look around.
		_isStaying = CoolMath.FlipCoin();

		// Set start param & wait
		pos.x = -_curDir * _borderX;
		pos.y = Random.Range(_minBorderY, _maxBorderY);
		_fox.localPosition = pos;
		// Scale x takes the sign of the travel direction, which mirrors the sprite.
		s.x = _curDir;
		_fox.localScale = s;
		_fox.GetComponent<Animation>().Play();
		yield return _curAppearWait;

		// Run!
		_sfxSource.Play();
		while (t < CoolMath.FOne)
		{
			yield return null;
			t += Time.deltaTime / _walkTime;

			// Check for staying
			if (_isStaying && t > CoolMath.Half)
			{
				// The flag is cleared first so the stop happens only once. The nested yield
				// suspends the walk, sound and animation until _onEyesLook finishes after
				// _curStayTime.
				_isStaying = false;
				_sfxSource.Stop();
				_fox.GetComponent<Animation>().Stop();
				yield return StartCoroutine(_onEyesLook(_foxEyes, _foxEyesSprites));
				_sfxSource.Play();
				_fox.GetComponent<Animation>().Play();
			}
			else if (t >= CoolMath.FOne)
				t = CoolMath.FOne;
			
			// Set pos
			pos.x = -_curDir * _borderX + (_curDir * t * _borderX * CoolMath.FTwo);
			// pos.x moves linearly with t from -_curDir * _borderX toward the opposite edge; y
			// stays at the height rolled at the start.
			_fox.localPosition = pos;
		}
		_sfxSource.Stop();
		// ShowAnimal starts a fresh coroutine for the next crossing, and this one then finishes
		// normally.
		ShowAnimal();
	}

	/// <summary>
	/// Appears the bird & fly out into other side
	/// </summary>
	private IEnumerator _onBirdAppear()
	{
		_sfxSource.clip = _crowSound;
		float t = CoolMath.FZero;
		Vector3 s = Vector3.one;
		float curFlyTime = Random.Range(_minFlyTime, _maxFlyTime);
		Vector3 fromPos = new Vector3(-_curDir * _borderX, _birdStartY);
		// The bird drops from height _birdStartY at one edge to a random perch at x zero, then
		// climbs back to that height at the opposite edge.
		Vector3 stayPos = new Vector3(CoolMath.FZero, Random.Range(_minBorderY, _maxBorderY));
		Vector3 toPos = new Vector3(_curDir * _borderX, _birdStartY);

		// Set start params
		_bird.localPosition = fromPos;
		s.x = -_curDir;
		_bird.localScale = s;
		yield return _curAppearWait;
		_sfxSource.Play();

		// Fly in
		Vector3 dist = stayPos - fromPos;
		// Wing flapping runs in parallel for the same duration and restores the resting wing
		// sprite when it ends.
		StartCoroutine(_onBirdFly(curFlyTime));
		while (t < CoolMath.FOne)
		{
			yield return null;
			t += Time.deltaTime / curFlyTime;
			if (t > CoolMath.FOne)
				t = CoolMath.FOne;
			// The Inspector curve maps linear progress to eased progress, which gives the fraction
			// of dist that is added.
			_bird.localPosition = fromPos + (_birdAppearCurve.Evaluate(t) * dist);
		}
		_sfxSource.Stop();
		yield return StartCoroutine(_onEyesLook(_birdEyes, _birdEyesSprites));
		_sfxSource.Play();

		// Fly out
		t = CoolMath.FZero;
		dist = toPos - stayPos;
		StartCoroutine(_onBirdFly(curFlyTime));
		while (t < CoolMath.FOne)
		{
			yield return null;
			t += Time.deltaTime / curFlyTime;
			if (t > CoolMath.FOne)
				t = CoolMath.FOne;
			_bird.localPosition = stayPos + (_birdDisappearCurve.Evaluate(t) * dist);
		}
		_sfxSource.Stop();
		ShowAnimal();
	}

	/// <summary>
	/// Set bird fly anim
	/// </summary>
	private IEnumerator _onBirdFly(float time)
	{
		float t = CoolMath.FZero;
		float wt = CoolMath.FZero;
		int curId = CoolMath.Zero;
		_birdWing.sprite = _birdFlyWings[curId];

		while (t < CoolMath.FOne)
		{
			yield return null;
			t += Time.deltaTime / time;
			// wt runs on its own 0.2 s period, independent of the flight length. A 2.5 s flight
			// gives about 2.5 / 0.2 = 12 wing changes.
			wt += Time.deltaTime / _birdFlyAnimTime;
			if (wt > CoolMath.FOne)
			{
				wt -= CoolMath.FOne;
				curId = (curId + CoolMath.One) % _birdFlyWings.Length;
				_birdWing.sprite = _birdFlyWings[curId];
			}
		}
		// Restore the resting wing once the flight time has elapsed.
		_birdWing.sprite = _birdWalkWings;
	}

	/// <summary>
	/// Changes eyes direction, blinks
	/// </summary>
	private IEnumerator _onEyesLook(SpriteRenderer renderer, Sprite[] sprites)
	{
		float t = CoolMath.FZero;
		float bt = CoolMath.FZero;

		// Get first change eyes time
		_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
		renderer.sprite = sprites[CoolMath.Zero];
		while (t < CoolMath.FOne)
		{
			yield return null;
			// t measures the whole pause against _curStayTime, the stay time rolled in ShowAnimal;
			// bt schedules blinks at random intervals of 0.8 to 3 s.
			t += Time.deltaTime / _curStayTime;

			// Update "blinking" timer
			bt += Time.deltaTime / _curBlinkTime;
			if (bt >= CoolMath.FOne)
			{
				bt -= CoolMath.FOne;
				_curBlinkTime = Random.Range(_minBlinkTime, _maxBlinkTime);
				// Blinks are started but not awaited, so the look timer keeps running; a blink
				// still under way when the look ends finishes on its own.
				StartCoroutine(_onEyesBlink(renderer, sprites));
			}
		}
	}

	/// <summary>
	/// Eyes closing
	/// </summary>
	private IEnumerator _onEyesBlink(SpriteRenderer renderer, Sprite[] sprites)
	{
		// Relies on the array holding the open-eyes sprite at index CoolMath.Zero and the closed
		// one at CoolMath.One.
		renderer.sprite = sprites[CoolMath.One];
		yield return _blinkWait;
		renderer.sprite = sprites[CoolMath.Zero];
	}
}
