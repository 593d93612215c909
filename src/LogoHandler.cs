/*
 * Fades a logo in and out once, then loads the scene named GameScene. Alpha is set to zero before
 * the fade, so the logo is hidden on its first frame, and again before the scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoHandler : MonoBehaviour
{
    [SerializeField] private TweenSpriteAlpha _logo;

    private void Awake()
    {
    }

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        Color c = _logo.GetComponent<SpriteRenderer>().color;
        c.a = 0.0f;
        _logo.GetComponent<SpriteRenderer>().color = c;

        // The curve rises from 0 to 1 by 0.4, holds until 0.6 and falls back to 0 at 1, giving a
        // fade in, hold and fade out.
        _logo.Play(
            0.0f, 
            1.0f, 
            new AnimationCurve(
                new Keyframe(0.0f, 0.0f), 
                new Keyframe(0.4f, 1.0f), 
                new Keyframe(0.6f, 1.0f),
                new Keyframe(1.0f, 0.0f)), 
            4.0f, 0.0f, OnLogoShown);
    }

    private void OnLogoShown()
    {
        Color c = _logo.GetComponent<SpriteRenderer>().color;
        c.a = 0.0f;
        _logo.GetComponent<SpriteRenderer>().color = c;

        SceneManager.LoadScene("GameScene");
    }
}
