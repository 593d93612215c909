/*
 * Plays a timed TV advert: Activate resets the bottle, white bottle, logo and line bars, then
 * starts coroutines that slide the bottles, grow the bars one by one and play a jingle followed by
 * a voice. The bottle slide starts the logo slide, which then starts an endless logo blink, so
 * those three run in sequence. Init must run before Activate, because it caches the renderer,
 * audio sources and waits that the coroutines use. DestroyScene stops every coroutine before the
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Soda : TVScene
{
	[SerializeField]				private Transform[]			_lines;
	[SerializeField]				private Transform			_bottle;
	[SerializeField]				private Transform			_bottleWhite;
	[SerializeField]				private Transform			_logo;
	[SerializeField]				private AnimationCurve		_appearCurve;

									private float				_blinkTime				=		0.75F;
									private float				_bottleAppearTime		=		3.0F;
									private float				_logoAppearTime			=		1.0F;
									private float				_wBottlePauseTime		=		2.0F;
									private float				_wBottleAppearTime		=		1.0F;
	
									/// <summary>
									/// The bottle moves from x -8 by the curve value times 7.3, so
									/// a curve ending at 1 leaves it at x -0.7; the logo likewise
									/// ends at -7 + 9.5 = 2.5.
									/// </summary>
									private Vector2				_bottleInitialPos		=		new Vector2(-8.0F,0.0F);
									private float				_bottleDeltaX			=		7.3F;

									private float				_wBottleDeltaX			=		1.0F;
	
									private Vector2				_logoInitialPos			=		new Vector2(-7.0F,-3.5F);
									private float				_logoDeltaX				=		9.5F;

									private float				_minLineHeight;
									private float				_maxLineHeight			=		1.0F;

									private float				_voiceTime				=		3.0F;

									private AudioSource			_jingleSource;
									private AudioSource			_voiceSource;
	
									private SpriteRenderer		_logoRenderer;

									private WaitForSeconds		_wBottlePauseWait;
									private WaitForSeconds		_voiceWait;

	override public void Init()
	{
		base.Init();

		_logoRenderer				=	_logo.GetComponent<SpriteRenderer>();
		
		_wBottlePauseWait			=	new WaitForSeconds(_wBottlePauseTime);

		// Needs at least two AudioSource components on this object: the first plays the jingle and
		// the second the voice.
		_jingleSource				=	GetComponents<AudioSource>()[0];
		_voiceSource				=	GetComponents<AudioSource>()[1];

		_voiceWait					=	new WaitForSeconds(_voiceTime);
	}

	override public void Activate()
	{		
		base.Activate();
	
		_bottle.localPosition		=	_bottleInitialPos;
		_bottleWhite.localPosition	=	Vector2.zero;
		_logo.localPosition			=	_logoInitialPos;
		
		// Sets every bar to the minimum height, so the growth in _onLinesAppear starts from the
		// same state on each activation.
		Vector3 s					=	Vector3.one;
		s.y							=	_minLineHeight;
		for(int i=0; i!=_lines.Length; ++i){	
			_lines[i].localScale	=	s;
		}	
		
		StartCoroutine(_onSoundsPlay());
		
		StartCoroutine(_onBottleMove());
		StartCoroutine(_onWhiteBottleMove());
		
		StartCoroutine(_onLinesAppear());
		
	}

	override public void DestroyScene()
	{
		StopAllCoroutines();
		base.DestroyScene();
	}

	override public void MuteSound()
	{
		_voiceSource.volume		=	0.0F;
		_jingleSource.volume	=	0.0F;		
	}

	override public void UnmuteSound()
	{
		_voiceSource.volume		=	1.0F;
		_jingleSource.volume	=	1.0F;
	}

	private IEnumerator _onSoundsPlay()
	{
		_jingleSource.Play();
		yield return _voiceWait;
		_voiceSource.Play();
	}

	private IEnumerator _onBottleMove()
	{
		// Below, t is clamped to exactly 1, which lets the != test end the loop after the final
		// frame at the end position.
		for(float t=0.0F; t!=1.0F;){
		
			yield return null;
			
			t						=	t + Time.deltaTime/_bottleAppearTime;			//	TIME
			if(t>1.0F){
				t					=	1.0F;
			}
			
			Vector3 p				=	_bottle.localPosition;
			p.x						=	_bottleInitialPos.x + _appearCurve.Evaluate(t)*_bottleDeltaX;
			_bottle.localPosition	=	p;
			
		}	
		StartCoroutine(_onShowLogo());
	}
	
	private IEnumerator _onWhiteBottleMove()
	{
		yield return _wBottlePauseWait;
		
		for(float t=0.0F; t!=1.0F;){
		
			yield return null;
			
			t						=	t + Time.deltaTime/_wBottleAppearTime;			//	TIME
			if(t>1.0F){
				t					=	1.0F;
			}
			
			Vector3 p				=	Vector3.zero;
			p.x						=	-_appearCurve.Evaluate(t)*_wBottleDeltaX;
			_bottleWhite.localPosition	=	p;
		}	
	}
	
	private IEnumerator _onLinesAppear()
	{
		for(int lid=0; lid!=_lines.Length;){
			for(float t=0.0F; t!=1.0F;){
	
				yield return null;
			
				// Each bar gets an equal share of the bottle's time, e.g. 3 s over 4 bars is 0.75
				// s each, so the last bar finishes with the bottle. With no bars the outer loop
				// never runs.
				t						=	t + Time.deltaTime/(_bottleAppearTime/_lines.Length);	//	TIME
				// At 1 the bar snaps to full height, and the break returns to the outer loop,
				// which starts the next bar from t 0.
				if(t>=1.0F){
					Vector3 s			=	_lines[lid].localScale;
					s.y					=	_maxLineHeight;
					_lines[lid].localScale	=	s;
					
					t					=	0.0F;
					lid					=	lid + 1;
					break;
				}
				else{
					Vector3 s			=	_lines[lid].localScale;
					s.y					=	_minLineHeight + _appearCurve.Evaluate(t)*(_maxLineHeight-_minLineHeight);
					_lines[lid].localScale	=	s;
				}
			}
		}
	}
	
	private IEnumerator _onShowLogo()
	{
		for(float t=0.0F; t!=1.0F;){
		
			yield return null;
			
			t						=	t + Time.deltaTime/_logoAppearTime;			//	TIME
			if(t>1.0F){
				t					=	1.0F;
			}
			
			Vector3 p				=	_logo.localPosition;
			p.x						=	_logoInitialPos.x + _appearCurve.Evaluate(t)*_logoDeltaX;
			_logo.localPosition	=	p;
		}
		
		StartCoroutine(_onLogoBlink());
	}
	
	private IEnumerator _onLogoBlink()
	{
		float t = 0.0F;
		// This loop never ends on its own; only StopAllCoroutines in DestroyScene halts the
		// blinking.
		do{			
			yield return null;
			
			t						=	t + Time.deltaTime/_blinkTime;			//	TIME

			if(t>=1.0F){
				// Subtracting 1 instead of resetting keeps the overshoot, so toggles stay 0.75 s
				// apart on average whatever the frame rate.
				t					-=	1.0F;
				
				_logoRenderer.enabled	=	!_logoRenderer.enabled;
			}
		}while(true);
	}
}
