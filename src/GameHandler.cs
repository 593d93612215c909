/*
 * Runs the game as a timed sequence. After a three-second title, each day walks OnStartDay through
 * seven steps, and each step schedules the next through WaitForAction. The exception is the TV-on
 * step, which waits for CheckTime to end the day after 45 seconds of viewing. Update polls input
 * and advances the clock every frame, and channel input works only while the TV is on. After the
 * sixth day the loyalty percentage is split into digits for the results screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHandler : MonoBehaviour
{
    public static GameHandler instance;

    [SerializeField] private Camera _gameCamera;
    [SerializeField] private TVManager _tvManager;
    [SerializeField] private Foreground _foreground;
    [SerializeField] private Clock _clock;
    [SerializeField] private Remote _remote;
    [SerializeField] private Days _days;
    [SerializeField] private Results _results;
    
    private float _minDayStartTime;

    private int _daysCount = 6;

    private float _dayTime = 45.0f;
    private float _maxDayStartTime = 5.0f;
    private float _titleTime = 3.0f;

    private bool _isTVOn;
    private int _startDayStep;
    private float _clockTimer;
    private float _dayTimer;

    private int _curDay;

    private WaitForSeconds _wait;
    
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Foreground must be initialised before StartGame, which calls DisappearImmediately on its
        // renderer.
        _foreground.Init();
        _tvManager.Init();
        _clock.Init();
        _remote.Init();

        _curDay = 0;
        _startDayStep = 0;

        StartGame();
    }

    private void StartGame()
    {
        _results.Hide();
        _days.Hide();
        _foreground.DisappearImmediately();
        _clock.Hide();
        _tvManager.ShowGameTitle();

        WaitForAction(OnStartDay, _titleTime);
    }

    private void OnStartDay()
    {
        _startDayStep++;

        // Each day runs these steps: 1 black screen and clock; 2 day number and programs after 1
        // s; 3 fade in after 2 s; 4 timers after 1 s; 5 TV on after 1 s; 6 TV off after 45 s of
        // viewing; 7 fade out after 2 s.
        switch (_startDayStep)
        {
            case 1:
                _foreground.AppearImmediately(1.0f);
                _clock.Show();
                _tvManager.HideGameTitle();
                WaitForAction(OnStartDay, 1.0f);
                break;

            case 2:
                _days.Show(_curDay);
                _tvManager.LoadPrograms(_curDay);
                WaitForAction(OnStartDay, 2.0f);
                break;

            case 3:
                _days.Hide();
                _foreground.Appear(1.0f, 0.0f, 2.0f);
                WaitForAction(OnStartDay, 1.0f);
                break;

            case 4:
                _dayTimer = 0.0f;
                _clockTimer = Random.Range(_minDayStartTime, _maxDayStartTime);
                WaitForAction(OnStartDay, 1.0f);
                break;

            case 5:
                _tvManager.TurnOn();
                _remote.Appear();
                _isTVOn = true;
                // No callback is scheduled here; CheckTime calls OnStartDay once _dayTimer reaches
                // _dayTime.
                break;

            case 6:
                // Clearing the flag first stops CheckTime from calling OnStartDay again on later
                // frames.
                _isTVOn = false;
                _tvManager.TurnOff();
                _remote.Disappear();
                WaitForAction(OnStartDay, 2.0f);
                break;

            case 7:
                _foreground.Appear(0.0f, 1.0f, 2.0f);
                _startDayStep = 0;
                ++_curDay;

                // _curDay was just incremented, so reaching 6 means all six days are over.
                if (_curDay == _daysCount)
                {
                    WaitForAction(ShowStats, 3.0f);
                }
                else
                {
                    WaitForAction(OnStartDay, 2.0f);
                }
                break;

            default:
                break;
        }
    }

    private void ShowStats()
    {
        List<int> num = new List<int>();

        int percent = _tvManager.GetLoyaltyPercent();

        // Zero needs one explicit digit because the loop below would add none.
        if (percent == 0)
        {
            num.Add(0);
        }
        else
        {
            // Each digit is prepended, so 47 adds 7 and then puts 4 in front, giving [4, 7].
            while (percent > 0)
            {
                num.Insert(0, percent % 10);
                percent /= 10;
            }
        }
        
        _results.Show(num.ToArray(), _tvManager.GetFavChannel());
    }

    private void Update()
    {
        CheckInput();
        CheckTime();
    }

    private void CheckTime()
    {
        _clockTimer += Time.deltaTime;
        _clock.SetTime((int)_clockTimer);

        if (_isTVOn)
        {
            _dayTimer += Time.deltaTime;

            if(_dayTimer >= _dayTime)
            {
                OnStartDay();
            }
        }
    }

    private void CheckInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (_isTVOn)
        {
            // Because of the else-if, pressing both directions in the same frame only goes back.
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                _tvManager.SetPreviousChannel();
                _remote.OnLeftButtonClicked();
            }
            else if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                _tvManager.SetNextChannel();
                _remote.OnRightButtonClicked();
            }
        }
    }

    public void WaitForAction(System.Action action, float time)
    {
        // StartCoroutine runs the coroutine up to its yield before returning, so a later call
        // replacing _wait does not change a wait already started.
        _wait = new WaitForSeconds(time);

        StartCoroutine(_onWaitForAction(action));
    }

    private IEnumerator _onWaitForAction(System.Action action)
    {
        yield return _wait;

        action.Invoke();
    }
}
