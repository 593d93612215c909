using UnityEngine;

/// <summary>
/// Concert part shown during the piano phase, lasting a random time.
/// </summary>
public class Piano : MonoBehaviour
{
	[SerializeField] private Animation _animation;

	private System.Action _endCallback;
	private float _minTime = 1.5f;
	private float _maxTime = 4.0f;

	/// <summary>
	/// Init callback
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Init(System.Action callback)
	{
		_endCallback = callback;
	}

	/// <summary>
	/// Activate piano
	/// </summary>
	public void Activate()
	{
		gameObject.SetActive(true);
		_animation.Play();
		// Ends after 1.5 to 4 seconds; the owning scene checks that it is still active.
		GameHandler.instance.WaitForAction(_endCallback, Random.Range(_minTime, _maxTime));
	}

	/// <summary>
	/// Deactivate piano
	/// </summary>
	public void Deactivate()
	{
		StopAllCoroutines();
		_animation.Stop();
		gameObject.SetActive(false);
	}
}
