/*
 * Moves one sprite back and forth across the top of the scene while the background is active.
 * Activate shows the object and starts the flight coroutine. Deactivate stops it before hiding the
 * object, so each activation starts again from a random side, speed and facing.
 */
using UnityEngine;
using System.Collections;

public class CornField : NewsBackground {
	[SerializeField] private Transform _object;
	
	/// <summary>
	/// Seconds one crossing takes; a new value is picked for each pass.
	/// </summary>
	private float _minObjFlyTime = 2.0f, _maxObjFlyTime = 3.0f;
	private float _objY = 4.1f, _objBorderX = 10.0f;
		
	public override void Init() {}

	public override void Activate() {
		gameObject.SetActive(true);
		StartCoroutine(_onObjectsFly());
	}
	
	public override void Deactivate() {
		StopAllCoroutines();
		gameObject.SetActive(false);
	}
	
	private IEnumerator _onObjectsFly() {
		float t = CoolMath.FZero;
		float curObjDir = CoolMath.FlipCoin() ? CoolMath.FOne : -CoolMath.FOne;
		if (curObjDir > 0) {
			_object.GetComponent<SpriteRenderer>().flipX = true;
		}
		else {
			_object.GetComponent<SpriteRenderer>().flipX = false;
		}	
		float curObjTime = Random.Range(_minObjFlyTime, _maxObjFlyTime);
		Vector3 pos = Vector3.zero;
		// Example: dir +1 puts the start at x = -10. The update below then gives x = 0 at t = 0.5
		// and x = +10 at t = 1.
		pos.x = -curObjDir * _objBorderX;
		pos.y = _objY;
		_object.localPosition = pos;
		while (true) {
			yield return null;
			t += Time.deltaTime / curObjTime;
			if (t >= CoolMath.FOne) {
				// Keeps the leftover fraction so timing does not drift. The next pass starts from
				// the edge opposite its new direction, so repeating the same direction makes the
				// object jump back to that edge.
				t -= CoolMath.FOne;
				curObjTime = Random.Range(_minObjFlyTime, _maxObjFlyTime);
				curObjDir = CoolMath.FlipCoin() ? CoolMath.FOne : -CoolMath.FOne;
				if (curObjDir > 0) {
					_object.GetComponent<SpriteRenderer>().flipX = true;
				}
				else {
					_object.GetComponent<SpriteRenderer>().flipX = false;
				}				
			}	
			pos.x = -curObjDir * _objBorderX + curObjDir * t * _objBorderX * CoolMath.FTwo;
			_object.localPosition = pos;
		}
	}
}
