/*
 * Fades the alpha of every SpriteRenderer under this object, inactive ones included, from a start
 * value to an end value along a curve. Play snaps the renderers to the start alpha and then
 * restarts the OnPlay coroutine, so a new Play cancels any running fade along with its callback.
 * Stop cancels the fade without calling back.
 */
using System;
using System.Collections;

using UnityEngine;

public class TweenSpriteAlpha : MonoBehaviour
{
    private SpriteRenderer[] _graphics;

    private Action _endCallback;

    private float _startA;
    private float _endA;

    private AnimationCurve _curve;

    private float _time;

    private float _delay;

    public void Play(float startA, float endA, AnimationCurve curve, float time, float delay = 0f, Action callback = null)
    {
        // The renderers are cached only on the first Play, so renderers added later are not faded.
        if (_graphics == null)
            _graphics = GetComponentsInChildren<SpriteRenderer>(true);

        _startA = startA;
        _endA = endA;

        _curve = curve;

        _time = time;
        _delay = delay;

        _endCallback = callback;

        for (int i = 0; i < _graphics.Length; i++)
        {
            Color c = _graphics[i].color;
            c.a = _startA;
            _graphics[i].color = c;
        }

        StopAllCoroutines();
        StartCoroutine(OnPlay());
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    private IEnumerator OnPlay()
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);

        float t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += Time.deltaTime / _time;
            // Once t reaches 1, the end alpha is written exactly, whatever value the curve has at
            // its end.
            if (t >= 1f)
            {
                for (int i = 0; i < _graphics.Length; i++)
                {
                    Color c = _graphics[i].color;
                    c.a = _endA;
                    _graphics[i].color = c;
                }
            }
            else
            {
                for (int i = 0; i < _graphics.Length; i++)
                {
                    Color c = _graphics[i].color;
                    // Example: with start 0, end 1 and a curve value of 0.25, the alpha is 0.25.
                    c.a = _startA + ((_endA - _startA) * _curve.Evaluate(t));
                    _graphics[i].color = c;
                }
            }
        }

        // Runs after the final alpha has been written.
        if (_endCallback != null)
            _endCallback();
    }
}
