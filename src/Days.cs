/*
 * Shows a day-number sprite; Show takes the zero-based day index, since GameHandler passes _curDay
 * from 0 to 5.
 */
using UnityEngine;

public class Days : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _day;
    [SerializeField] private Sprite[] _numbers;

    public void Show(int id)
    {
        _day.sprite = _numbers[id];
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
