/*
 * Shows a two-digit number built from sprites and blinks the colon. Init starts an endless blink
 * coroutine; Hide stops it with the object's coroutines, so Show starts it again. GameHandler calls
 * SetTime every frame with whole seconds.
 */
using System.Collections;
using UnityEngine;

public class Clock : MonoBehaviour
{
    [SerializeField] private Sprite[] _numbers;
    [SerializeField] private SpriteRenderer _numberOne;
    [SerializeField] private SpriteRenderer _numberTwo;
    [SerializeField] private SpriteRenderer _colon;

    private float _colonTime = 0.5f;

    private WaitForSeconds _colonWait;
    
    public void Init()
    {
        _colonWait = new WaitForSeconds(_colonTime);
        StartCoroutine(_onClockTick());
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Stopping first keeps a single blink when Show is called while the clock is shown.
        StopAllCoroutines();
        StartCoroutine(_onClockTick());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Splits the value into tens and units used as sprite indices, so 37 shows _numbers[3] and
    /// _numbers[7].
    /// </summary>
    public void SetTime(int time)
    {
        _numberOne.sprite = _numbers[time / 10];
        _numberTwo.sprite = _numbers[time % 10];
    }

    private IEnumerator _onClockTick()
    {
        // Each state lasts 0.5 seconds, giving one full on-off blink per second.
        while(true)
        {
            _colon.enabled = true;

            yield return _colonWait;

            _colon.enabled = false;

            yield return _colonWait;
        }
    }
}
