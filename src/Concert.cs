using UnityEngine;

/// <summary>
/// Concert channel that cycles piano, drum, conductor with random lengths; the conductor part plays
/// both tracks together.
/// </summary>
public class Concert : TVScene
{
	[SerializeField] private Piano _piano;
	[SerializeField] private Drum _drum;
	[SerializeField] private Conductor _conductor;

	[SerializeField] private AudioClip[] _pianos;
	[SerializeField] private AudioClip[] _drums;

	private AudioSource _pianoSource;
	private AudioSource _drumSource;

	/// <summary>
	/// Init the room
	/// </summary>
	public override void Init()
	{
		base.Init(); 		// Automatically set _isActive as false
		// Piano plays on the first AudioSource and drum on the second.
		_pianoSource = GetComponents<AudioSource>()[0];
		_drumSource = GetComponents<AudioSource>()[1];

		// Init its parts
		_piano.Init(OnPianoEnd);
		_drum.Init(OnDrumEnd);
		_conductor.Init(OnConductorEnd);
	}

	/// <summary>
	/// Active the room
	/// </summary>
	public override void Activate()
	{
		base.Activate(); 		// Automatically set _isActive as true

		// Deactivate drum & conductor, activate piano
		_drum.Deactivate();
		_conductor.Deactivate();
		_piano.Activate();

		// Play piano, because we are on piano
		_pianoSource.clip = _pianos[Random.Range(0, _pianos.Length)];
		_pianoSource.Play();
	}

	/// <summary>
	/// Destroy this room
	/// </summary>
	public override void DestroyScene()
	{
		StopAllCoroutines();
		_piano.Deactivate();
		_drum.Deactivate();
		_conductor.Deactivate();
		base.DestroyScene(); // Automatically reset _isActive to false
	}

	/// <summary>
	/// Mute the sound.
	/// </summary>
	public override void MuteSound()
	{
		_pianoSource.volume = 0.0f;
		_drumSource.volume = 0.0f;
	}

	/// <summary>
	/// Unmute the sound.
	/// </summary>
	public override void UnmuteSound()
	{
		_pianoSource.volume = 1.0f;
		_drumSource.volume = 1.0f;
	}

	/// <summary>
	/// Called when on piano part end
	/// </summary>
	private void OnPianoEnd()
	{
		// Timed callbacks can arrive after destroy, so the switch runs only while the scene is
		// active.
		if (_isActive)
		{
			_piano.Deactivate();
			_drum.Activate();
			_pianoSource.Stop();
			_drumSource.clip = _drums[Random.Range(0, _drums.Length)];
			_drumSource.Play();
		}
	}

	/// <summary>
	/// Called when on drum part end
	/// </summary>
	private void OnDrumEnd()
	{
		if (_isActive)
		{
			_drum.Deactivate();
			_conductor.Activate();
			_drumSource.Stop();
			// The conductor part replays the current piano clip and the newly chosen drum clip
			// together.
			_pianoSource.Play();
			_drumSource.Play();
		}
	}

	/// <summary>
	/// Called when on conductor part end
	/// </summary>
	private void OnConductorEnd()
	{
		if (_isActive)
		{
			_conductor.Deactivate();
			_piano.Activate();
			// The drum track from the conductor part is stopped before the piano plays alone
			// again.
			_drumSource.Stop();
			_pianoSource.clip = _pianos[Random.Range(0, _pianos.Length)];
			_pianoSource.Play();
		}
	}
}
