using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Идентификаторы возможных анимаций броска мяча
/// </summary>
public enum BasketAnimation {
    Goal = 0,
    Hit = 1
}
/// <summary>
/// Компонент кадра с игроком, бросившем мяч
/// </summary>
public class CloseUp : MonoBehaviour
{
    #region SERIALIZABLE FIELDS
    /// <summary>
    /// Рамка кадра
    /// </summary>
    [SerializeField]
    private Transform _frame;
    /// <summary>
    /// Прорисовщик игрока
    /// </summary>
    [SerializeField]
    private SpriteRenderer _player;
    /// <summary>
    /// Спрайты игроков из первой и второй команд
    /// </summary>
    [SerializeField]
    private Sprite[] _playerSprites;
    /// <summary>
    /// Звуки "хуки"
    /// </summary>
    [SerializeField]
    private AudioClip[] _grunts;
    /// <summary>
    /// Трель свистка
    /// </summary>
    [SerializeField]
    private AudioClip _whistle;
    /// <summary>
    /// Звук удара о корзину
    /// </summary>
    [SerializeField]
    private AudioClip _basketHit;
    #endregion
    #region MEMBER FIELDS
    /// <summary>
    /// Источник звуков комнаты
    /// </summary>
    private AudioSource _sfxSource;
    /// <summary>
    /// Задержки при звуках успеха и провала
    /// </summary>
    private WaitForSeconds _goalWait;
    private WaitForSeconds _missWait;
    /// <summary>
    /// Название двух анимаций кадра
    /// </summary>
    private string[] _animationNames = new string [] {
        "BasketballGoal",
        "BasketballMiss"
    };
    /// <summary>
    /// Время длины анимации
    /// </summary>
    private float _animationTime = 1.5f;
    /// <summary>
    /// Время ожидания после звука "хука"
    /// </summary>
    private float _goalWaitTime = 1f;
    private float _missWaitTime = 0.7f;
    /// <summary>
    /// Метод обратного вызова при завершении кадра
    /// </summary>
    private Action _endCallback;
    /// <summary>
    /// Флаг вывернутого кадра
    /// </summary>
    private bool _isBackwards;
    /// <summary>
    /// Номера текстур первой и второй команд
    /// </summary>
    private int _plOneId;
    private int _plTwoId;
    #endregion
    /// <summary>
    /// Инициализировать компоненты
    /// </summary>
    public void Init(Action callback, int plOneId, int plTwoId) {
        _sfxSource = GetComponent<AudioSource>();

        // The waits are cached once here so the sound coroutines allocate nothing on each play.
        _goalWait = new WaitForSeconds(_goalWaitTime);
        _missWait = new WaitForSeconds(_missWaitTime);

        _endCallback = callback;
        _plOneId = plOneId;
        _plTwoId = plTwoId;
        // Drawn once per Init, so the mapping of direction to team stays fixed until Init runs
        // again.
        _isBackwards = Random.Range(0, 2) == 1;
    }
    /// <summary>
    /// Активировать кадр
    /// </summary>
    public void Activate(float dir, bool isCensored) {
        gameObject.SetActive(true);

        Vector3 frameScale = _frame.localScale;
        // dir is ±1 from Field, so this mirrors the frame horizontally without resizing it.
        frameScale.x = dir;
        _frame.localScale = frameScale;

        // The thrower's team follows the throw direction, and _isBackwards swaps which team each
        // side gets.
        if (dir > CoolMath.FZero) {
            if (_isBackwards) _player.sprite = _playerSprites[_plTwoId];
            else _player.sprite = _playerSprites[_plOneId];
        }
        else {
            if (_isBackwards) _player.sprite = _playerSprites[_plOneId];
            else _player.sprite = _playerSprites[_plTwoId];
        }
        int animationId;
        // In the censored variant the outcome is fixed by direction: positive scores, negative
        // hits the rim. Otherwise it is random.
        if (dir > CoolMath.FZero && isCensored) animationId = (int)BasketAnimation.Goal;
        else if (dir < CoolMath.FZero && isCensored) animationId = (int)BasketAnimation.Hit;
        else animationId = Random.Range(0, _animationNames.Length);

        // Indices in _animationNames must match the BasketAnimation values: Goal uses 0 and Hit
        // uses 1.
        _frame.GetComponent<Animation>().Play(_animationNames[animationId]);

        if (animationId == (int)BasketAnimation.Goal) StartCoroutine(_onGoalSounds());
        else StartCoroutine(_onMissSounds());
        // The end callback is timed separately from the animation, so _animationTime must match
        // the clip lengths.
        GameHandler.instance.WaitForAction(_endCallback, _animationTime);
    }
    /// <summary>
    /// Деактивировать компонент
    /// </summary>
    public void Deactivate() {
        // This stops any sound coroutine still waiting, so a whistle or rim hit never plays after
        // the shot is hidden.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Выключить звук
    /// </summary>
    public void MuteSound() {
        _sfxSource.volume = CoolMath.FZero;
    }
    /// <summary>
    /// Включить звук
    /// </summary>
    public void UnmuteSound() {
        _sfxSource.volume = CoolMath.FOne;
    }
    /// <summary>
    /// Корутина воспроизведения звуков при попадании
    /// </summary>
    private IEnumerator _onGoalSounds() {
        // The grunt plays first, then the whistle after _goalWaitTime (1 s); the order follows the
        // throw.
        _sfxSource.clip = _grunts[Random.Range(0, _grunts.Length)];
        _sfxSource.Play();

        yield return _goalWait;

        _sfxSource.clip = _whistle;
        _sfxSource.Play();
    }
    /// <summary>
    /// Корутина воспроизведения звуков при промахе
    /// </summary>
    private IEnumerator _onMissSounds() {
        _sfxSource.clip = _grunts[Random.Range(0, _grunts.Length)];
        _sfxSource.Play();

        // A miss waits a shorter time, 0.7 s, before the rim hit.
        yield return _missWait;

        _sfxSource.clip = _basketHit;
        _sfxSource.Play();
    }
}
