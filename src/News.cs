/*
 * Alternates between an anchor segment and a field report, each with its own randomly chosen voice
 * clip. NewsHost and NewsReport each schedule their end callback when activated, and the handlers
 * here swap which one is shown. The cycle runs host, report, host until DestroyScene.
 */
using UnityEngine;

public class News : TVScene {
	[SerializeField] private NewsHost _newsHost;
	[SerializeField] private NewsReport _newsReport;
	[SerializeField] private AudioClip[] _hostClips, _reportClips;
	
	private AudioSource _audioSource;
	
	//=================================================
	//						Init
	//=================================================
	public override void Init() {
		// Init must run before Activate, because it hands the swap handlers to both parts and
		// caches the AudioSource used by every later call.
		base.Init();
		_newsHost.Init(OnHostEnd);
		_newsReport.Init(OnReportEnd);
		_audioSource = GetComponent <AudioSource> ();
	}
	
	//=================================================
	//					Public methods
	//=================================================
	public override void Activate() {
		base.Activate();
		_newsReport.Deactivate();
		_newsHost.Activate();
		_audioSource.clip = _hostClips [Random.Range(0, _hostClips.Length)];
		_audioSource.Play();
	}
		
	public override void DestroyScene() {
		_newsHost.Deactivate();
		_newsReport.Deactivate();
		_audioSource.Stop();
		base.DestroyScene();
	}
	
	public override void MuteSound() {
		// The volume is zeroed instead of stopping playback, so unmuting resumes the current clip
		// where it is.
		_audioSource.volume = 0.0f;
	}

	public override void UnmuteSound() {
		_audioSource.volume = 1.0f;
	}
		
	//=================================================
	//					Events handler
	//=================================================
	private void OnHostEnd() {
		// While _isActive is false, a pending end callback does nothing and the cycle stops here.
		if (_isActive) {
			_newsHost.Deactivate();
			_newsReport.Activate();
			_audioSource.clip = _reportClips [Random.Range(0, _reportClips.Length)];
			_audioSource.Play();
		}
	}
	
	private void OnReportEnd() {
		if (_isActive) {
			_newsReport.Deactivate();
			_newsHost.Activate();
			_audioSource.clip = _hostClips [Random.Range(0, _hostClips.Length)];
			_audioSource.Play();
		}
	}	
}
