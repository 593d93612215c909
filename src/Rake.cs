/*
 * Plays a three-step intro animation and then runs looping idle animations for one TV scene.
 * Activate starts the music and calls OnNextStep. Step 1 resets every object, starts the endless
 * dot scroll and slides the rake in. The rake's move calls OnNextStep when it finishes, and step 2
 * slides both borders in and starts the endless rake swing. Only the low border's move carries the
 * callback, so it alone starts step 3, which scales the sticker in and then cycles its sprites
 * forever. Init must run before Activate, because Activate and the sound methods use the
 * AudioSource that Init caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Rake : TVScene
{
    [SerializeField]
    private Transform _rake;

    [SerializeField]
    private Transform _lowBorder;

    [SerializeField]
    private Transform _highBorder;

    [SerializeField]
    private Transform _sticker;

    [SerializeField]
    private MeshRenderer _dots;

    [SerializeField]
    private AnimationCurve _appearCurve;

    [SerializeField]
    private AnimationCurve _stickerAppearCurve;

    [SerializeField]
    private AnimationCurve _rakeRotateCurve;

    [SerializeField]
    private Sprite[] _stickerSprites;

    private SpriteRenderer _stickerRenderer;


    private AudioSource _musicSource;

    /// <summary>
    /// Step counter. OnNextStep increments it before the switch, so the first call runs case 1, and
    /// any call after the third reaches default and does nothing.
    /// </summary>
    private int _curStep = 0;

    /// <summary>
    /// Local start and end positions. The rake, for example, travels from y -9 up to y -1, a
    /// distance of 8 units.
    /// </summary>
    private Vector3 _rakeFromPos = new Vector3(0f, -9f);
    private Vector3 _rakeToPos = new Vector3(0, -1f);

    private Vector3 _lowBorderFromPos = new Vector3(0f, -7f);
    private Vector3 _lowBorderToPos = new Vector3(0f, -3.44f);

    private Vector3 _highBorderFromPos = new Vector3(0f, 7f);
    private Vector3 _highBorderToPos = new Vector3(0f, 3.55f);


    private float _rakeTime = 1f;
    private float _borderTime = 1f;

    private float _stickerAppearTime = 0.7f;
    private float _stickerAnimTime = 0.3f;

    private float _rakeRotateTime = 1f;
    /// <summary>
    /// Swing span in degrees. For curve values from 0 to 1, subtracting one half and scaling by 60
    /// gives a z angle from -30 to 30.
    /// </summary>
    private float _rakeRotateAngle = 60f;


    private float _dotSpeed = 1f;
    /// <summary>
    /// _onDotsMove normalizes this to about (0.707, 0.707), so the texture offset moves at
    /// _dotSpeed units per second along the diagonal.
    /// </summary>
    private Vector2 _dotDir = new Vector2(0.5f, 0.5f);


    public override void Init()
    {
        base.Init();

        _stickerRenderer = _sticker.GetComponent<SpriteRenderer>();
        _musicSource = GetComponent<AudioSource>();
    }

    public override void Activate()
    {
        base.Activate();

        _musicSource.Play();
        OnNextStep();
    }

    public override void DestroyScene()
    {
        // The dot, rake and sticker loops never end on their own, so they stop only here.
        StopAllCoroutines();

        _musicSource.Stop();

        base.DestroyScene();
    }

    public override void MuteSound()
    {
        // Setting the volume to zero keeps the music playing, so it stays in time with the scene
        // when it is unmuted again.
        _musicSource.volume = 0f;
    }

    public override void UnmuteSound()
    {
        _musicSource.volume = 1f;
    }

    private void OnNextStep()
    {
        _curStep++;

        switch (_curStep)
        {
            case 1:
                {
                    _sticker.localScale = Vector3.zero;
                    // Sprite 0 matches the starting index in _onStickerAnimate, so the first swap
                    // shows sprite 1.
                    _stickerRenderer.sprite = _stickerSprites[0];
                    _lowBorder.localPosition = _lowBorderFromPos;
                    _highBorder.localPosition = _highBorderFromPos;
                    _rake.localPosition = _rakeFromPos;
                    StartCoroutine(_onDotsMove());
                    // Passing OnNextStep as the callback starts step 2 only once the rake has
                    // fully arrived.
                    StartCoroutine(_onMoveObject(_rake, _appearCurve, _rakeFromPos, _rakeToPos, _rakeTime, OnNextStep));
                    break;
                }

            case 2:
                {
                    StartCoroutine(_onMoveObject(_lowBorder, _appearCurve, _lowBorderFromPos, _lowBorderToPos, _borderTime, OnNextStep));
                    // No callback is passed here, so only one OnNextStep fires. Both borders use
                    // _borderTime, so they finish on the same frame.
                    StartCoroutine(_onMoveObject(_highBorder, _appearCurve, _highBorderFromPos, _highBorderToPos, _borderTime));
                    StartCoroutine(_onRakeRotate());
                    break;
                }

            case 3:
                {
                    StartCoroutine(_onStickerAppear());
                    break;
                }

            default:
                break;
        }
    }

    /// <summary>
    /// Waits one frame before each move, so the first position set uses t above zero. t is clamped
    /// to 1, so the last frame evaluates the curve at its end. Example for the rake: at t = 0.5
    /// with a curve value of 0.5, y = -9 + 0.5 × 8 = -5.
    /// </summary>
    private IEnumerator _onMoveObject(Transform tr, AnimationCurve curve, Vector3 fromPos, Vector3 toPos, float time, Action callback = null)
    {
        float t = CoolMath.FZero;
        var dist = toPos - fromPos;

        while (t < CoolMath.FOne)
        {
            yield return null;
            t += Time.deltaTime / time;
            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }
            tr.localPosition = fromPos + curve.Evaluate(t) * dist;
        }
        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator _onDotsMove()
    {
        _dotDir.Normalize();
        while (true)
        {
            yield return null;
            _dots.material.mainTextureOffset += _dotDir * _dotSpeed * Time.deltaTime;
        }

    }

    private IEnumerator _onRakeRotate()
    {
        float t = CoolMath.FZero;
        var rot = Vector3.zero;
        while (true)
        {
            yield return null;
            // Subtracting 1 instead of resetting keeps the leftover time. For example, t = 1.02
            // becomes 0.02, so the swing period does not drift.
            t += Time.deltaTime / _rakeRotateTime;
            if (t > CoolMath.FOne)
            {
                t -= CoolMath.FOne;
            }

            // Subtracting one half centers the swing around zero degrees.
            rot.z = (_rakeRotateCurve.Evaluate(t) - CoolMath.Half) * _rakeRotateAngle;
            _rake.localEulerAngles = rot;
        }
    }

    private IEnumerator _onStickerAppear()
    {
        float t = CoolMath.FZero;

        while (t < CoolMath.FOne)
        {
            yield return null;
            t += Time.deltaTime / _stickerAppearTime;
            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }
            _sticker.localScale = _stickerAppearCurve.Evaluate(t) * Vector3.one;
        }

        // Sprite cycling starts only after the scale-in has finished.
        StartCoroutine(_onStickerAnimate());
    }

    private IEnumerator _onStickerAnimate()
    {
        float t = CoolMath.FZero;
        var curId = CoolMath.Zero;

        while (true)
        {
            yield return null;
            t += Time.deltaTime / _stickerAnimTime;

            if (t > CoolMath.FOne)
            {
                t -= CoolMath.FOne;
                // The modulo wraps the index. With three sprites it runs 1, 2, 0, 1, and so on,
                // changing every _stickerAnimTime seconds.
                curId = (curId + CoolMath.One) % _stickerSprites.Length;
                _stickerRenderer.sprite = _stickerSprites[curId];
            }
        }
    }
}
