/*
 * Fades a sprite's alpha along an inspector curve. Appear moves between any two alphas over a
 * given time, or from full to none when given only the time, as when the TV comes on. Disappear
 * fades from full to none over two seconds and then disables the renderer. Appear and the
 * immediate variants stop any running fade so it cannot overwrite the alpha they set;
 * AppearImmediately shows full alpha unless given another. Init must run first to cache the
 * SpriteRenderer.
 */
using System.Collections;
using UnityEngine;

public class Foreground : MonoBehaviour
{
    [SerializeField] private AnimationCurve _appearCurve;

    private SpriteRenderer _renderer;

    private float _minValue = 0.0f;
    private float _maxValue = 1.0f;
    private float _appearTime = 2.0f;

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

            // t is normalised progress; with time 2 at 60 fps each frame adds about 0.0083. The
            // clamp makes the last frame land exactly on the curve's end value.
            t += Time.deltaTime / time;

            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }

            c.a = fromA + _appearCurve.Evaluate(t) * (toA - fromA);
            _renderer.color = c;
        }
    }

    private IEnumerator _onDisappear()
    {
        float t = CoolMath.FOne;
        Color c = _renderer.color;
        c.a = _maxValue;
        _renderer.color = c;

        while (t > CoolMath.FZero)
        {
            yield return null;

            // Progress runs from 1 down to 0, so the curve is read backwards; alpha reaches
            // _minValue only if the curve is 0 at t = 0.
            t -= Time.deltaTime / _appearTime;

            if(t < CoolMath.FZero)
            {
                t = CoolMath.FZero;
            }

            c.a = _minValue + _appearCurve.Evaluate(t) * (_maxValue - _minValue);
            _renderer.color = c;
        }

        _renderer.enabled = false;
    }
}
