/*
 * Base for news report backdrops; every lifecycle hook is an empty virtual method.
 */
using UnityEngine;

public class NewsBackground : MonoBehaviour {
	public virtual void Init() {}
	
	public virtual void Activate() {}
	
	public virtual void Deactivate() {}
}
