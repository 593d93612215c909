 /*
  * Makes a guest nod at random intervals once activated. After each gap of 0.5 to 3 s, a 0.5 s nod
  * tilts the head about z by the curve value times -15 degrees. Deactivate stops the loop and any
  * nod in progress.
  */
 using UnityEngine;
using System.Collections;

public class TalkShowGuest : MonoBehaviour {

	[SerializeField] private Transform _head;
	[SerializeField] private AnimationCurve _nodCurve;
	
	private float _curNodTime, _minNodTime = 0.5f, _maxNodTime = 3.0f,
				  _nodTime = 0.5f, _nodDelta = -15.0f;
	
	//=================================================
	//					Public methods
	//=================================================
	public void Init(Transform t) {
		// Parents the guest under the given transform, so it moves with that scene object.
		transform.parent = t;
	}
	
	public void Activate() {
		StartCoroutine(_onHeadMove());	
	}
	
	public void Deactivate() {
		StopAllCoroutines();	
	}
	
	//=================================================
	//				Coroutines
	//=================================================
	private IEnumerator _onHeadMove() {
		float t = CoolMath.FZero;
		_curNodTime = Random.Range(_minNodTime, _maxNodTime);
		while (true) {
			yield return null;
			t += Time.deltaTime / _curNodTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				_curNodTime = Random.Range(_minNodTime, _maxNodTime);
				yield return StartCoroutine(_onHeadNod());
			}
		}		
	}
	
	private IEnumerator _onHeadNod() {
		float t = CoolMath.FZero;
		Vector3 rot = Vector3.zero;
		while (t < CoolMath.FOne) {
			yield return null;
			t += Time.deltaTime / _nodTime;
			if (t > CoolMath.FOne) {
				// Clamping makes the last step evaluate the curve exactly at 1; a curve ending at
				// 0 returns the head to 0 degrees.
				t = CoolMath.FOne;
			}
			rot.z = _nodCurve.Evaluate(t) * _nodDelta;
			_head.localEulerAngles = rot;
		}
	}
}
