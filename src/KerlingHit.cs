/*
 * Plays a curling shot when activated. The attack and defence rocks get different team sprites, a
 * hit or miss animation is chosen, and a random grunt plays. A hit then queues the hit and bell
 * sounds on timed waits, while a miss calls the stop-noise callback after 2.5 seconds. In both
 * cases GameHandler.instance invokes the end callback 3 seconds after Activate. Init must run
 * first because it caches the AudioSource and the wait objects.
 */
using System.Collections;
using UnityEngine;

public class KerlingHit : MonoBehaviour
{
    [SerializeField] private Animation _rockAnimation;
    [SerializeField] private SpriteRenderer[] _attackRocks;
    [SerializeField] private SpriteRenderer[] _defenceRocks;
    [SerializeField] private Sprite[] _rockSprites;
    [SerializeField] private AudioClip[] _grunts;
    [SerializeField] private AudioClip _hit;
    [SerializeField] private AudioClip _bell;

    /// <summary>
    /// Seconds from Activate until the end callback, which is scheduled on GameHandler rather than
    /// on this object.
    /// </summary>
    private float _time = 3.0f;

    /// <summary>
    /// Delay from the grunt to the hit sound; the bell follows 1 second later, about 1.63 seconds
    /// after Activate.
    /// </summary>
    private float _hitWaitTime = 0.6333333f;
    private float _bellWaitTime = 1.0f;
    private float _missWaitTime = 2.5f;

    /// <summary>
    /// Index 0 must be the hit clip and index 1 the miss clip, because Activate picks the hit or
    /// miss sounds by this index.
    /// </summary>
    private string[] _rockAnimationNames = { "Kerling@Hit", "Kerling@Miss" };
    
    private System.Action _endCallback;
    private System.Action _stopNoiseCallback;

    private AudioSource _sfxSource;

    private WaitForSeconds _hitWait;
    private WaitForSeconds _bellWait;
    private WaitForSeconds _missWait;

    public void Init(System.Action callback, System.Action stopNoiseCallback)
    {
        _endCallback = callback;
        _stopNoiseCallback = stopNoiseCallback;
        _sfxSource = GetComponent<AudioSource>();

        _hitWait = new WaitForSeconds(_hitWaitTime);
        _bellWait = new WaitForSeconds(_bellWaitTime);
        _missWait = new WaitForSeconds(_missWaitTime);
    }

    public void Activate(int teamId, bool isCensored)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < _attackRocks.Length; i++)
        {
            _attackRocks[i].sprite = _rockSprites[teamId];
        }
        for (int i = 0; i < _defenceRocks.Length; i++)
        {
            // Defence takes the next sprite and wraps around, so with two sprites team 1 attacks
            // with sprite 1 and defends with sprite 0.
            _defenceRocks[i].sprite = _rockSprites[(teamId + 1) % _rockSprites.Length];
        }

        // Censored shots are fixed: team 0 always hits and team 1 always misses. Other shots pick
        // hit or miss at random, since int Random.Range excludes the upper bound.
        int animId;
        if(teamId == 0 && isCensored)
        {
            animId = 0;
        }
        else if (teamId == 1 && isCensored)
        {
            animId = 1;
        }
        else
        {
            animId = Random.Range(0, _rockAnimationNames.Length);
        }
        
        _rockAnimation.Play(_rockAnimationNames[animId]);

        _sfxSource.clip = _grunts[Random.Range(0, _grunts.Length)];
        _sfxSource.Play();

        if(animId == 0)
        {
            StartCoroutine(_onSoundHit());
        }
        else
        {
            StartCoroutine(_onSoundMiss());
        }

        GameHandler.instance.WaitForAction(_endCallback, _time);
    }

    public void Deactivate()
    {
        _sfxSource.Stop();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the volume changes, so the grunt, hit and bell still play on schedule, just silently.
    /// </summary>
    public void MuteSound()
    {
        _sfxSource.volume = 0.0f;
    }

    public void UnmuteSound()
    {
        _sfxSource.volume = 1.0f;
    }

    private IEnumerator _onSoundHit()
    {
        yield return _hitWait;

        _sfxSource.clip = _hit;
        _sfxSource.Play();

        yield return _bellWait;

        _sfxSource.clip = _bell;
        _sfxSource.Play();
    }

    private IEnumerator _onSoundMiss()
    {
        yield return _missWait;

        _stopNoiseCallback.Invoke();
    }
}
