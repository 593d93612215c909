/*
 * Slides the remote along its local up axis and briefly lights its left and right button sprites
 * when they are pressed. Init must run before anything else, because it caches the transform and a
 * reusable wait object. Appear moves the remote up by _appearDelta and Disappear moves it down by
 * the same amount, each measured from wherever the remote stands when the move starts. Both
 * buttons share one coroutine handle, so a new press cancels the flash still running.
 */
using System.Collections;
using UnityEngine;

public class Remote : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _leftButton;
    [SerializeField]
    private SpriteRenderer _rightButton;
    [SerializeField]
    private Sprite[] _leftButtonSprites;
    [SerializeField]
    private Sprite[] _rightButtonSprites;
    [SerializeField]
    private AnimationCurve _appearCurve;

    /// <summary>
    /// Distance in local units covered over _appearTime seconds.
    /// </summary>
    private float _appearDelta = 4f;
    private float _appearTime = 1f;
    private float _buttonClickTime = .2f;

    private Vector3 _initialPos;
    private Transform _transform;
    private WaitForSeconds _buttonClickWait;

    /// <summary>
    /// Latest button flash. It is shared by both buttons, so only one button can be lit at a time.
    /// </summary>
    private Coroutine _clickCoroutine;

    public void Init()
    {
        _transform = transform;
        _buttonClickWait = new WaitForSeconds(_buttonClickTime);
    }

    public void Appear()
    {
        StartCoroutine(_onAppear());
    }

    public void Disappear()
    {
        StartCoroutine(_onDisappear());
    }

    public void OnLeftButtonClicked()
    {
        if (_clickCoroutine != null)
        {
            StopCoroutine(_clickCoroutine);
        }

        // Both buttons are reset to their unlit sprite at index zero first. Otherwise stopping a
        // flash partway through its wait would leave that button lit.
        _leftButton.sprite = _leftButtonSprites[0];
        _rightButton.sprite = _rightButtonSprites[0];
        _clickCoroutine = StartCoroutine(_onLeftButtonClicked());
    }

    public void OnRightButtonClicked()
    {
        if (_clickCoroutine != null)
        {
            StopCoroutine(_clickCoroutine);
        }

        _leftButton.sprite = _leftButtonSprites[0];
        _rightButton.sprite = _rightButtonSprites[0];
        _clickCoroutine = StartCoroutine(_onRightButtonClicked());
    }

    private IEnumerator _onAppear()
    {
        float t = CoolMath.FZero;
        // The start is captured at each call, so the motion is relative: calling Appear twice
        // moves the remote two deltas up.
        _initialPos = _transform.localPosition;

        while (t < CoolMath.FOne)
        {
            yield return null;
            t += Time.deltaTime / _appearTime;
            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }
            // With a delta of 4 and the curve at 0.25, the remote sits 1 unit above its start.
            _transform.localPosition = _initialPos + _transform.up * _appearCurve.Evaluate(t) * _appearDelta;
        }
    }

    private IEnumerator _onDisappear()
    {
        float t = CoolMath.FZero;
        _initialPos = _transform.localPosition;

        while (t < CoolMath.FOne)
        {
            yield return null;
            t += Time.deltaTime / _appearTime;
            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }
            _transform.localPosition = _initialPos - _transform.up * _appearCurve.Evaluate(t) * _appearDelta;
        }
    }

    private IEnumerator _onLeftButtonClicked()
    {
        // Sprite index one is the lit state. It is held for _buttonClickTime seconds before the
        // button reverts.
        _leftButton.sprite = _leftButtonSprites[CoolMath.One];
        yield return _buttonClickWait;
        _leftButton.sprite = _leftButtonSprites[CoolMath.Zero];
    }

    private IEnumerator _onRightButtonClicked()
    {
        _rightButton.sprite = _rightButtonSprites[CoolMath.One];
        yield return _buttonClickWait;
        _rightButton.sprite = _rightButtonSprites[CoolMath.Zero];
    }
}
