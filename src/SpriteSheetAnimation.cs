/*
 * Cycles a SpriteRenderer through _frames, moving to the next frame every _frameTime seconds while
 * the component is enabled. Each enable restarts from the first frame, and disabling stops the
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class SpriteSheetAnimation : MonoBehaviour
{
	[SerializeField]	private	float			_frameTime;
	[SerializeField]	private	Sprite[]		_frames;

						private	float			_t;
						private	int				_frameId;

						private Coroutine		_animationCoroutine;

						private SpriteRenderer	_renderer;

	
	private void Awake()
	{
		_renderer		=	GetComponent<SpriteRenderer>();
	}
	
	private void OnEnable()
	{
		_animationCoroutine	=	StartCoroutine(_onAnimate());
	}
	
	private void OnDisable()
	{
		StopCoroutine(_animationCoroutine);
	}
	
	private IEnumerator _onAnimate()
	{
		_t				=	0.0F;
		_frameId		=	0;
		_renderer.sprite	=	_frames[_frameId];

		do{	
			yield				return	null;
			
			_t					+=	Time.deltaTime/_frameTime;
			
			if(_t>=1.0F){
				// Keeping the remainder holds the average frame rate steady, and the modulo wraps
				// back to frame 0, e.g. 4 frames go 0,1,2,3,0.
				_t				-=	1.0F;		
				
				_frameId		=	(_frameId+1)%_frames.Length;
				_renderer.sprite		=	_frames[_frameId];
			}	
		
		}while(true);
	}

}
