/*
 * Animates a storm: a rain sprite cycles through its frames while one debris object spins as it
 * flies across at a random height. A single coroutine started by Activate drives both. Deactivate
 * stops it before hiding the object.
 */
using UnityEngine;
using System.Collections;

public class Hurricane : NewsBackground {
	[SerializeField] private SpriteRenderer _rain;
	[SerializeField] private Transform _object;
	[SerializeField] private Sprite[] _rainSprites;
	[SerializeField] private Sprite[] _objSprites;
		
	/// <summary>
	/// Seconds each rain frame stays on screen.
	/// </summary>
	private float _rainTime = 0.2f;
	private float _minObjFlyTime = 1.0f, _maxObjFlyTime = 3.0f,
				  _minObjRotSpeed = 90.0f, _maxObjRotSpeed = 180.0f,
				  _objBorderY = 2.5f, _objBorderX = 8.5f;
	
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
		float rt = CoolMath.FZero;
		int rid = CoolMath.Zero;
		// Fixed at -1, so every pass runs from x = +8.5 to x = -8.5. Only the height, duration,
		// spin and sprite change from pass to pass.
		float curObjDir = -CoolMath.FOne;
		float curObjTime = Random.Range(_minObjFlyTime, _maxObjFlyTime);
		float curRotSpeed = Random.Range(_minObjRotSpeed, _maxObjRotSpeed);
		Vector3 pos = Vector3.zero;
		pos.x = -curObjDir * _objBorderX;
		pos.y = Random.Range(-_objBorderY, _objBorderY);
		_object.GetComponent<SpriteRenderer>().sprite = _objSprites [Random.Range(CoolMath.Zero, _objSprites.Length)];
		while (true) {
			yield return null;
			t += Time.deltaTime / curObjTime;
			if (t >= CoolMath.FOne) {
				t -= CoolMath.FOne;
				curObjTime = Random.Range(_minObjFlyTime, _maxObjFlyTime);
				curRotSpeed = Random.Range(_minObjRotSpeed, _maxObjRotSpeed);
				pos.y = Random.Range(-_objBorderY, _objBorderY);
				_object.GetComponent<SpriteRenderer>().sprite = _objSprites [Random.Range(CoolMath.Zero, _objSprites.Length)];
			}	
			pos.x = -curObjDir * _objBorderX + curObjDir * t * _objBorderX * CoolMath.FTwo;
			_object.localPosition = pos;
			// Adds curRotSpeed degrees per second about z; at 120 degrees per second, a 0.02 s
			// frame turns it 2.4 degrees.
			_object.localEulerAngles += Vector3.forward * curRotSpeed * Time.deltaTime;
			rt += Time.deltaTime / _rainTime;
			if (rt >= CoolMath.FOne) {
				rt -= CoolMath.FOne;
				// The modulo wraps the frame index: with 4 sprites it runs 1, 2, 3, 0, advancing
				// once every 0.2 s.
				rid = (rid + CoolMath.One) % _rainSprites.Length;
				_rain.sprite = _rainSprites [rid];
			}
		}
	}
}
