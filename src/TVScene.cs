/*
 * Base class for a scene. Init caches the transform that SetParent relies on, so Init must run
 * first; subclasses override the rest, and the mute hooks do nothing by default.
 */
using UnityEngine;

public class TVScene : MonoBehaviour
{
	protected		Transform	_transform;

	protected		bool		_isActive;

	virtual public void Init()
	{
		_transform		=	transform;
	}
	
	virtual public void Activate()
	{
		_isActive		=	true;
	}
	
	virtual public void DestroyScene()
	{
		_isActive		=	false;
		Destroy(gameObject);
	}
	
	virtual public void MuteSound()
	{
	}
	
	virtual public void UnmuteSound()
	{
	}

	public void SetParent(Transform t)
	{
		_transform.parent		=	t;
		_transform.localPosition	=	Vector3.zero;
	}
}
