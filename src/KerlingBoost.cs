using System;
using System.Collections;
using UnityEngine;

public enum KerlingTeamId {
    Irish = 0,
    Africa = 1
}
/// <summary>
/// Компонент кадра World Cup Curling с разгоном игроков
/// </summary>
public class KerlingBoost : MonoBehaviour
{
    #region SERIALIZABLE FIELDS
    /// <summary>
    /// Анимация фона
    /// </summary>
    [SerializeField]
    private Animation _bgAnimation;
    /// <summary>
    /// Префабы игроков из первой и второй команд
    /// </summary>
    [SerializeField]
    private GameObject[] _plOnePrefabs;
    [SerializeField]
    private GameObject[] _plTwoPrefabs;
    #endregion
    #region MEMBER FIELDS
    /// <summary>
    /// Трансформы игроков из первой и второй команд
    /// </summary>
    private Transform[] _plOnes;
    private Transform[] _plTwos;
    /// <summary>
    /// Id текущей команды из набора
    /// </summary>
    private int _curTeamId;
    /// <summary>
    /// Время поведения игроков
    /// </summary>
    private float _plOneT;
    private float _plTwoT;
    /// <summary>
    /// Метод обратного вызова при завершении сцены
    /// </summary>
    private Action _endCallback;
    #endregion
    /// <summary>
    /// Время длины сцены
    /// </summary>
    private float _time = 3f;
    /// <summary>
    /// Начальные положения first/2-ого игрока перед стадионом
    /// </summary>
    private Vector3 _plOneInitialPos = new Vector3(-10f, -1.93f);
    private Vector3 _plTwoInitialPos = new Vector3(-10f, 0.35f); 
    /// <summary>
    /// Дистанция между начальным и конечны положением игрока
    /// </summary>
    private float _plDistance = 20f;
    /// <summary>
    /// Количество команд
    /// </summary>
    private int _teamCount = CoolMath.Two;
    /// <summary>
    /// Времена движений игрока 1
    /// </summary>
    private float _plOneTime = 1.5f;
    private float _plOnePauseTime = 1f;
    /// <summary>
    /// Время движения игрока 2
    /// </summary>
    private float _plTwoTime = 2f;
    /// <summary>
    /// Инициализация компонентов команд
    /// </summary>
    public void Init(Action callback) {
        _endCallback = callback;

        Transform par = transform;
        // Each team's pair is instantiated once and reused, and only the current team's pair is
        // active.
        _plOnes = new Transform[_teamCount];
        _plTwos = new Transform[_teamCount];
        // Both prefab arrays must hold at least _teamCount entries.
        for (int i = CoolMath.Zero; i < _teamCount; i++) {
            // Инициализация и добавление в иерархию пары игроков
            _plOnes[i] = Instantiate(_plOnePrefabs[i]).transform;
            _plTwos[i] = Instantiate(_plTwoPrefabs[i]).transform;
            _plOnes[i].parent = par;
            _plTwos[i].parent = par;
            _plOnes[i].gameObject.SetActive(false);
            _plTwos[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Активировать компонент кадра и игроков из выбранной команды
    /// </summary>
    public void Activate(int teamId) {
        gameObject.SetActive(true);
        _bgAnimation.Play();

        _curTeamId = teamId;
        _plOnes[teamId].gameObject.SetActive(true);
        _plTwos[teamId].gameObject.SetActive(true);
        _plTwos[teamId].GetComponent<Animation>().Play();

        StartCoroutine(_movePlayerOne());
        StartCoroutine(_movePlayerTwo());

        // The scene ends at 3 s, after player one finishes (1 s pause plus 1.5 s run) and player
        // two finishes (2 s run).
        GameHandler.instance.WaitForAction(_endCallback, _time);
    }
    /// <summary>
    /// Деактивировать компонент
    /// </summary>
    public void Deactivate() {
        // Coroutines are not stopped explicitly here; deactivating the GameObject below halts
        // them.
        _bgAnimation.Stop();
        // Only the current team's players are hidden, so _curTeamId must still match the last
        // Activate.
        _plOnes[_curTeamId].gameObject.SetActive(false);
        _plTwos[_curTeamId].gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Корутина движения игрока 1
    /// </summary>
    private IEnumerator _movePlayerOne() {
        _plOnes[_curTeamId].localPosition = _plOneInitialPos;

        _plOneT = CoolMath.FZero;
        // Player one stays at the start for _plOnePauseTime before running.
        while (_plOneT < CoolMath.FOne) {
            yield return null;
            _plOneT += Time.deltaTime / _plOnePauseTime;
        }

        _plOneT = CoolMath.FZero;
        while (_plOneT < CoolMath.FOne) {
            yield return null;

            _plOneT += Time.deltaTime / _plOneTime;
            // Clamping puts the player exactly _plDistance to the right, from x = -10 to +10.
            if (_plOneT > CoolMath.FOne) _plOneT = CoolMath.FOne;

            _plOnes[_curTeamId].localPosition = _plOneInitialPos + Vector3.right * _plOneT * _plDistance;
        }
    }
    /// <summary>
    /// Корутина движения игрока 2
    /// </summary>
    private IEnumerator _movePlayerTwo() {
        _plTwos[_curTeamId].localPosition = _plTwoInitialPos;

        _plTwoT = CoolMath.FZero;
        while (_plTwoT < CoolMath.FOne) {
            yield return null;

            // Player two starts running immediately and covers the same 20 units in 2 s.
            _plTwoT += Time.deltaTime / _plTwoTime;
            if (_plTwoT > CoolMath.FOne) _plTwoT = CoolMath.FOne;

            _plTwos[_curTeamId].localPosition = _plTwoInitialPos + Vector3.right * _plTwoT * _plDistance;
        }
    }
}
