using UnityEngine;

/// <summary>
/// One TV channel with two actors, right at index 0 and left at index 1, that take turns talking
/// while the moon moves behind whoever speaks.
/// </summary>
public class Shoujo : TVScene
{
	[SerializeField] private Transform _moon;
	[SerializeField] private GameObject[] _leftActors;
	[SerializeField] private GameObject[] _rightActors;
	[SerializeField] private AudioClip[] _leftVoices;
	[SerializeField] private AudioClip[] _rightVoices;

	private AudioSource _voiceSource;
	private AudioSource _musicSource;

	/// <summary>
	/// One moon position per actor index, so this array needs the same length as _actors (two).
	/// </summary>
	private Vector2[] _moonPositions = new Vector2[]
													{
														new Vector2(4.21f, 2.98f),
														new Vector2(-0.57f, 2.98f)
													};
	private int _curLeftId;
	private int _curRightId;
	private int _curActorId;
	private float _minActorTime = 2.0f;
	private float _maxActorTime = 5.0f;
	private float _actorTimer;
	private float _curActorTime;
	private ShoujoActor[] _actors;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Init()
	{
		base.Init(); 		// Automatically set _isActive as false
		// The first AudioSource on the object carries music and the second carries voices, so
		// their order in the inspector matters.
		_musicSource = GetComponents<AudioSource>()[0];
		_voiceSource = GetComponents<AudioSource>()[1];
		Transform t = transform;

		// Instantiate left and right actors
		_actors = new ShoujoActor[2];
		// Voice clips are grouped in pairs per actor prefab, so each voice array needs twice as
		// many entries as its actor array.
		_curRightId = Random.Range(0, _rightActors.Length);
		_actors[0] = Instantiate(_rightActors[_curRightId]).GetComponent<ShoujoActor>();
		_curLeftId = Random.Range(0, _leftActors.Length);
		_actors[1] = Instantiate(_leftActors[_curLeftId]).GetComponent<ShoujoActor>();

		// Init
		for (int i = 0; i < _actors.Length; i++)
			_actors[i].Init(t);
	}

	/// <summary>
	/// Active this instance
	/// </summary>
	public override void Activate()
	{
		base.Activate(); 		// Automatically set _isActive as true
		_actorTimer = 0.0f;
		// A turn lasts a random 2 to 5 seconds.
		_curActorTime = Random.Range(_minActorTime, _maxActorTime);

		// Random actor
		// Activate it should deactivate another one
		_curActorId = Random.Range(0, _actors.Length);
		_actors[_curActorId].Activate();
		// With two actors, (id + 1) % 2 picks the other one, so exactly one actor is visible.
		_actors[(_curActorId + 1) % _actors.Length].Deactivate();
		_moon.localPosition = _moonPositions[_curActorId];

		// Play corresponding sound
		if (_curActorId == 0)
			// Is right
			_voiceSource.clip = _rightVoices[(_curRightId * 2) + Random.Range(0, 2)];
		else
			// Is left
			_voiceSource.clip = _leftVoices[(_curLeftId * 2) + Random.Range(0, 2)];
		_voiceSource.Play();
		_musicSource.Play();
	}

	/// <summary>
	/// Destroies the scene.
	/// </summary>
	public override void DestroyScene()
	{
		// Deactivate current actor
		_actors[_curActorId].Deactivate();
		_isActive = false;
		base.DestroyScene();
	}

	/// <summary>
	/// Mute the sounds.
	/// </summary>
	public override void MuteSound()
	{
		_voiceSource.volume = 0.0f;
		_musicSource.volume = 0.0f;
	}

	/// <summary>
	/// Unmute the sounds.
	/// </summary>
	public override void UnmuteSound()
	{
		_voiceSource.volume = 1.0f;
		_musicSource.volume = 1.0f;
	}

	private void Update()
	{
		if (_isActive)
		{
			// Update timer
			_actorTimer += Time.deltaTime / _curActorTime;

			// Should change actor
			if (_actorTimer >= CoolMath.FOne)
			{
				// Subtracting instead of resetting keeps the overshoot, so a long frame does not
				// stretch the next turn.
				_actorTimer -= CoolMath.FOne;
				_curActorTime = Random.Range(_minActorTime, _maxActorTime);

				// Deactivate current & activate next actor
				_actors[_curActorId].Deactivate();
				_curActorId = (_curActorId + 1) % _actors.Length;
				_actors[_curActorId].Activate();
				_moon.localPosition = _moonPositions[_curActorId];

				// Play corresponding sound
				if (_curActorId == 0)
					// Is right
					_voiceSource.clip = _rightVoices[(_curRightId * 2) + Random.Range(0, 2)];
				else
					// Is left
					_voiceSource.clip = _leftVoices[(_curLeftId * 2) + Random.Range(0, 2)];
				_voiceSource.Play();
			}
		}
	}
}
