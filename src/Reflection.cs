/*
 * Fades a sprite in and out by shaping a progress value through a serialized animation curve and
 * writing the result into the renderer's alpha each frame. Init must run first, because every
 * other method uses the SpriteRenderer it caches. Appear and Disappear start frame-by-frame fade
 * coroutines, Appear after stopping a fade still running, while the Immediately variants stop this
 * component's coroutines and set the final state at once.
 */
using System.Collections;
using UnityEngine;

public class Reflection : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _appearCurve;

    private SpriteRenderer _renderer;
    private float _minValue = 0f;
    private float _maxValue = 1f;
    private float _appearTime = 2f;

    public void Init()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    public void Appear(float fromAlpha, float toAlpha, float time)
    {
        StopAllCoroutines();
        _renderer.enabled = true;
        StartCoroutine(_onAppear(fromAlpha, toAlpha, time));
    }

    public void Appear(float turnOnTime)
    {
        Appear(_maxValue, _minValue, turnOnTime);
    }

    public void AppearImmediately(float alpha = 1.0f)
    {
        StopAllCoroutines();
        Color c = _renderer.color;
        c.a = alpha;
        _renderer.color = c;
        _renderer.enabled = true;
    }

    public void DisappearImmediately()
    {
        StopAllCoroutines();
        _renderer.enabled = false;
    }

    public void Disappear()
    {
        StartCoroutine(_onDisappear());
    }

    private IEnumerator _onAppear(float fromA, float toA, float time)
    {
        float t = CoolMath.FZero;
        Color c = _renderer.color;
        c.a = fromA;
        _renderer.color = c;

        while (t < CoolMath.FOne)
        {
            yield return null;
            // Progress grows by this frame's share of the duration, so with time 2 and a 0.02 s
            // frame it rises by 0.01. The clamp makes the last frame read the curve exactly at its
            // end.
            t += Time.deltaTime / time;
            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }
            // With a fade from 0 to 0.8 and the curve returning 0.5, alpha becomes 0.4.
            c.a = fromA + _appearCurve.Evaluate(t) * (toA - fromA);
            _renderer.color = c;
        }
    }

    private IEnumerator _onDisappear()
    {
        float t = CoolMath.FOne;
        Color c = _renderer.color;
        // Fading out always starts from full alpha, whatever the current alpha is, and then runs
        // progress backward over _appearTime seconds.
        c.a = _maxValue;
        _renderer.color = c;

        while (t > CoolMath.FZero)
        {
            yield return null;
            t -= Time.deltaTime / _appearTime;
            if (t < CoolMath.FZero)
            {
                t = CoolMath.FZero;
            }
            c.a = _minValue + _appearCurve.Evaluate(t) * (_maxValue - _minValue);
            _renderer.color = c;
        }

        // The renderer is switched off only after alpha has reached _minValue.
        _renderer.enabled = false;
    }
}
