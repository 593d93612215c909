/*
 * Shows a fire animation, randomly mirrored, and flies a helicopter across the screen at a random
 * height. Activate mirrors the fire by setting its x scale to 1 or -1, plays its Animation and
 * starts the flight loop. Deactivate stops the loop and hides the object.
 */
using UnityEngine;
using System.Collections;

public class ForestFire : NewsBackground {
	[SerializeField] private Transform _fire, _helicopter;
	
	private float _minObjFlyTime = 1.0f, _maxObjFlyTime = 3.0f;
	private float _objBorderX = 8.5f, _minObjY = 2.0f, _maxObjY = 4.0f;
	
	public override void Init() {}

	public override void Activate() {
		gameObject.SetActive(true);
		Vector3 scale = _fire.localScale;
		scale.x = CoolMath.FlipCoin() ? 1 : -1;
		_fire.localScale = scale;
		_fire.GetComponent<Animation>().Play();
		StartCoroutine(_onHelicopterFly());
	}
	
	public override void Deactivate() {
		StopAllCoroutines();
		gameObject.SetActive(false);
	}
	
	private IEnumerator _onHelicopterFly() {
		float t = CoolMath.FZero;
		float curObjDir = CoolMath.FlipCoin() ? CoolMath.FOne : -CoolMath.FOne;
		float curObjTime = Random.Range(_minObjFlyTime, _maxObjFlyTime);
		Vector3 pos = Vector3.zero;
		pos.x = -curObjDir * _objBorderX;
		pos.y = Random.Range(_minObjY, _maxObjY);
		_helicopter.localPosition = pos;
		// Facing is the reverse of CornField's: flipX is false while moving toward +x.
		_helicopter.GetComponent<SpriteRenderer>().flipX = curObjDir > CoolMath.FZero ? false : true;
		while (true) {
			yield return null;
			// Example: a 2 s crossing at 60 frames per second adds about 0.0083 per frame, so t
			// reaches 1 after about 120 frames.
			t += Time.deltaTime / curObjTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				curObjTime = Random.Range(_minObjFlyTime, _maxObjFlyTime);
				curObjDir = CoolMath.FlipCoin() ? CoolMath.FOne : -CoolMath.FOne;
				// Each pass also picks a new height between 2 and 4.
				pos.y = Random.Range(_minObjY, _maxObjY);
				_helicopter.GetComponent<SpriteRenderer>().flipX = curObjDir > CoolMath.FZero ? false : true;
			}	
			pos.x = -curObjDir * _objBorderX + curObjDir * t * _objBorderX * CoolMath.FTwo;
			_helicopter.localPosition = pos;
		}
	}
}
