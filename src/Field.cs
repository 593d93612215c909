using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Компонент сцены стадиона
/// </summary>
public class Field : MonoBehaviour
{
    #region SERIALIZABLE FIELDS
    /// <summary>
    /// Трансформы игроков
    /// </summary>
    [SerializeField]
    private Transform[] _players;
    /// <summary>
    /// Спрайты игроков первой и второй команды
    /// </summary>
    [SerializeField]
    private Sprite[] _playerSprites;
    /// <summary>
    /// Трансформ мяча
    /// </summary>
    [SerializeField]
    private Transform _ball;
    /// <summary>
    /// Кривая высоты броска мяча
    /// </summary>
    [SerializeField]
    private AnimationCurve _ballCurve;
    /// <summary>
    /// Звуки поля
    /// </summary>
    [SerializeField]
    private AudioClip[] _fieldSounds;
    #endregion
    #region MEMBER FIELDS
    /// <summary>
    /// Источник звуков поля
    /// </summary>
    AudioSource _fieldSource;
    /// <summary>
    /// Метод обратного вызова при завершении сцены
    /// </summary>
    private Action<float> _endCallback;
    /// <summary>
    /// Скорости игроков
    /// </summary>
    private float[] _playerVels;
    /// <summary>
    /// Время сцены
    /// </summary>
    private float _curTime;
    /// <summary>
    /// Направление броска мяча
    /// </summary>
    private float _ballDirection;
    #endregion
    /// <summary>
    /// Количество спрайтов у каждого игрока
    /// </summary>
    private int _playerSpriteCount = 3;
    /// <summary>
    /// Номера текстур команд первого и второго игроков
    /// </summary>
    private int _plOneId;
    private int _plTwoId;
    /// <summary>
    /// Минимальное/Максимальное время сцены
    /// </summary>
    private float _minTime = 1.5f;
    private float _maxTime = 2.5f;
    /// <summary>
    /// Минимальная/Максимальная скорости игроков
    /// </summary>
    private float _minPlayerSpeed = 3f;
    private float _maxPlayerSpeed = 6f;
    /// <summary>
    /// Границы расположения игроков
    /// </summary>
    private float _playerBorderX = 4f;
    private float _playerBorderY = 4f;
    /// <summary>
    /// Дельта дистанции между игроками на каждом уровне
    /// </summary>
    private float _minPlayerDeltaY = 0.1f;
    private float _maxPlayerDeltaY = 2f;
    /// <summary>
    /// Дельта/Коэффициент поворота тела игрока
    /// </summary>
    private float _playerRotDelta = 20f;
    private float _playerRotCoef = 20f;
    /// <summary>
    /// Длина полёта мяча
    /// </summary>
    private float _ballDelta = 10f;
    /// <summary>
    /// Высота полёта мяча
    /// </summary>
    private float _ballDeltaY = 2f;
    /// <summary>
    /// Инициализация компонентов и полей сцены
    /// </summary>
    public void Init(Action<float> callback, int plOneId, int plTwoId) {
        _fieldSource = GetComponent<AudioSource>();
        _endCallback = callback;
        _plOneId = plOneId;
        _plTwoId = plTwoId;
    }
    /// <summary>
    /// Запуск сцены, установка положений игроков и мяча
    /// </summary>
    public void Activate() {
        gameObject.SetActive(true);
        // The shot lasts between 1.5 and 2.5 s; the coroutine's t covers 0–1 over this time.
        _curTime = Random.Range(_minTime, _maxTime);
        // The direction is exactly ±1 and is passed to CloseUp as the frame's x scale.
        _ballDirection = Random.Range(0, 2) == 1 ? 1f : -1f;

        // Установка положения игроков, мяча и _playerVels
        _ball.localPosition = new Vector2(-_ballDirection * _ballDelta * CoolMath.Half, Random.Range(-_playerBorderY, _playerBorderY));
        _playerVels = new float [_players.Length];

        Vector2 pos;
        SpriteRenderer renderer;
        // Players are stacked upward from the bottom border. Each one is 0.1–2 higher, so the
        // total can pass _playerBorderY.
        float deltaY = -_playerBorderY;

        for (int i = CoolMath.Zero; i < _players.Length; i++) {
            renderer = _players[i].GetComponent<SpriteRenderer>();

            // The speed is 3–6 with a random sign, and the sign also sets the sprite flip.
            _playerVels[i] = (Random.Range(0, 2) == 1 ? -1f : 1f) * Random.Range(_minPlayerSpeed, _maxPlayerSpeed);

            if (_playerVels[i] < CoolMath.FZero) renderer.flipX = true;
            else renderer.flipX = false;

            int plId = Random.Range(0, 2) == 1 ? _plOneId : _plTwoId;
            // _playerSprites is grouped by team in blocks of 3. Team 1 uses indices 3–5, and the
            // int max of Range is exclusive.
            renderer.sprite = _playerSprites[Random.Range(plId * _playerSpriteCount,
                                                      (plId + 1) * _playerSpriteCount)];
            // Players placed higher get a lower sorting order, so players nearer the bottom draw
            // on top.
            renderer.sortingOrder = -i;

            // The upper bound uses _playerBorderY; both borders are 4, so the range is -4..4.
            pos.x = Random.Range(-_playerBorderX, _playerBorderY);
            deltaY += Random.Range(_minPlayerDeltaY, _maxPlayerDeltaY);
            pos.y = deltaY;

            _players[i].localPosition = pos;
        }
        _fieldSource.clip = _fieldSounds[Random.Range(0, _fieldSounds.Length)];
        _fieldSource.Play();
        StartCoroutine(_onPlayersMove());
    }
    /// <summary>
    /// Деактивировать компонент, остановить корутину
    /// </summary>
    public void Deactivate() {
        StopAllCoroutines();
        _fieldSource.Stop();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Выключить звуки стадиона
    /// </summary>
    public void MuteSound() {
        _fieldSource.volume = CoolMath.FZero;
    }
    /// <summary>
    /// Включить звуки стадиона
    /// </summary>
    public void UnmuteSound() {
        _fieldSource.volume = CoolMath.FOne;
    }
    /// <summary>
    /// Корутина прорисовки движений сцены
    /// </summary>
    private IEnumerator _onPlayersMove() {
        float t = CoolMath.FZero;
        Vector2 bpos = _ball.localPosition;
        float initY = bpos.y;

        while (t < CoolMath.FOne) {
            // The coroutine yields before moving, so the first frame shows the starting layout.
            yield return null;
            t += Time.deltaTime / _curTime;
            // Clamping makes the ball end exactly at the far point and the curve read at t = 1.
            if (t > CoolMath.FOne) t = CoolMath.FOne;

            // Прорисовка движений мяча
            bpos.x = -_ballDirection * _ballDelta * CoolMath.Half + _ballDirection * t * _ballDelta;
            bpos.y = initY + _ballCurve.Evaluate(t) * _ballDeltaY;
            _ball.localPosition = bpos;

            // Прорисовка движения и поворота игроков
            for (int i = CoolMath.Zero; i < _players.Length; i++) {
                _players[i].localPosition += Vector3.right * _playerVels[i] * Time.deltaTime;

                // The body sways with speed: faster or reversed players rock faster or in the
                // opposite phase.
                float rot = Mathf.Sin(t * _playerVels[i] * _playerRotCoef) * _playerRotDelta;
                _players[i].localRotation = Quaternion.Euler(CoolMath.FZero, CoolMath.FZero, rot);
            }
        }
        // The callback fires only when the flight completes; Deactivate stops the coroutine first,
        // so it never fires after a stop.
        _endCallback.Invoke(_ballDirection);
    }
}
