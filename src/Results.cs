/*
 * Fills in the results screen: it picks a channel icon, lays out one digit sprite per percent
 * entry centred horizontally, places the percent sign after them, and then activates the object.
 * Each percent entry must be a valid index into _numbers.
 */
using UnityEngine;

public class Results : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _numbers;
    [SerializeField]
    private Transform[] _percentNumbers;
    [SerializeField]
    private Transform _percent;
    [SerializeField]
    private SpriteRenderer _channelNumber;
    [SerializeField]
    private Sprite[] _channelIcons;

    private float _numberWidth = .5f;

    public void Show(int[] percent, int channelId)
    {
        _channelNumber.sprite = _channelIcons[channelId];

        // The width counts the digits plus one slot for the percent sign, so two digits at 0.5
        // give 1.5.
        float fullScreenWidth = _numberWidth * (percent.Length + 1);
        Vector3 numberLocalPos = _percent.localPosition;

        for (int i = 0; i < _percentNumbers.Length; i++)
        {
            // Slots beyond the digit count are hidden, so a shorter value leaves no stale digits
            // on screen.
            if (i >= percent.Length)
            {
                _percentNumbers[i].GetComponent<SpriteRenderer>().enabled = false;
                continue;
            }

            SpriteRenderer sr = _percentNumbers[i].GetComponent<SpriteRenderer>();
            sr.enabled = true;
            sr.sprite = _numbers[percent[i]];
            // Digits step right from the left edge: with a width of 1.5, digit 0 sits at -0.75 and
            // digit 1 at -0.25.
            numberLocalPos.x = -fullScreenWidth / 2 + _numberWidth * i;
            _percentNumbers[i].localPosition = numberLocalPos;
        }

        // The percent sign takes the last slot, which is 0.25 for two digits.
        numberLocalPos.x = fullScreenWidth / 2 - _numberWidth;
        _percent.localPosition = numberLocalPos;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
