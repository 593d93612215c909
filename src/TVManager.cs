using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class TVManager : MonoBehaviour
{
    /// <summary>
    /// Multiple channel conteiners, which used for switching smoothly
    /// </summary>
    [SerializeField]
    private Transform[] _channelContainers;

    /// <summary>
    /// Foreground, which used for TV on and off
    /// </summary>
    [SerializeField]
    private Foreground _foreground;

    /// <summary>
    /// Foreground, which used for channel switch
    /// </summary>
    [SerializeField]
    private Foreground _foregroundSwitch;

    /// <summary>
    /// First number of the channel display
    /// </summary>
    [SerializeField]
    private SpriteRenderer _firstNumber;

    /// <summary>
    /// Channel number
    /// </summary>
    [SerializeField]
    private SpriteRenderer _secondNumber;

    /// <summary>
    /// Holder for smooth glass's unreflection
    /// </summary>
    [SerializeField]
    private Reflection _screenReflection;

    /// <summary>
    /// TV light source
    /// </summary>
    [SerializeField]
    private SpriteRenderer _tvLight;

    /// <summary>
    /// Game title, which will be shown, when player wins
    /// </summary>
    [SerializeField]
    private GameObject _gameTitle;

    /// <summary>
    /// Scenes for ads
    /// </summary>
    [SerializeField]
    private GameObject[] _adsScenes;

    /// <summary>
    /// Channel numbers sprites
    /// </summary>
    [SerializeField]
    private Sprite[] _numbers;

    /// <summary>
    /// Static sound
    /// </summary>
    [SerializeField]
    private AudioClip _static;

    /// <summary>
    /// Switch sound
    /// </summary>
    [SerializeField]
    private AudioClip _switch;

    /// <summary>
    /// Channels logos on screen in right top corner
    /// </summary>
    [SerializeField]
    private SpriteRenderer _channelLogo;

    /// <summary>
    /// Channels logos sprites
    /// </summary>
    [SerializeField]
    private Sprite[] _logos;

    /// <summary>
    /// Spark shown when TV turns off
    /// </summary>
    [SerializeField]
    private Transform _spark;

    /// <summary>
    /// Animation curve of spark appearing
    /// </summary>
    [SerializeField]
    private AnimationCurve _sparkCurve;


    /// <summary>
    /// Initial spark's scale
    /// </summary>
    private Vector3 _sparkInitialScale;

    /// <summary>
    /// Programs times
    /// </summary>
    private float[] _programTimes;

    /// <summary>
    /// Programs timers
    /// </summary>
    private float[] _programTimers;

    /// <summary>
    /// Flags, which indicates is a channel in advertisement mode
    /// </summary>
    private bool[] _programAdFlags;

    /// <summary>
    /// Time, that player spent on some channel and program
    /// </summary>
    private float[][] _programsStatsTime;

    /// <summary>
    /// Timer of propaganda
    /// </summary>
    private float _propagandaStatsTime;

    /// <summary>
    /// Full play timer
    /// </summary>
    private float _fullStatsTime;

    /// <summary>
    /// Loaded scene prefabs
    /// </summary>
    private GameObject[] _curPrograms;

    /// <summary>
    /// Loaded scenes
    /// </summary>
    private TVScene[] _curScenes;

    /// <summary>
    /// Current day id
    /// </summary>
    private int _curDay;

    /// <summary>
    /// Current channel id
    /// </summary>
    private int _curChannel;

    /// <summary>
    /// Current program id
    /// </summary>
    private int _curProgram;

    /// <summary>
    /// Time
    /// </summary>
    private float _curTime;

    /// <summary>
    /// Flag, which signalizes about activity
    /// </summary>
    private bool _isActive;

    /// <summary>
    /// Coroutine for channel switching sequence
    /// </summary>
    private Coroutine _switchCoroutine;

    /// <summary>
    /// Second number sequence of switching
    /// </summary>
    private Coroutine _numberCoroutine;

    /// <summary>
    /// Wait container for channel switch timer
    /// </summary>
    private WaitForSeconds _channelSwitchWait;

    /// <summary>
    /// Wait container for show number timer
    /// </summary>
    private WaitForSeconds _showNumberWait;

    /// <summary>
    /// TV sound source
    /// </summary>
    private AudioSource _tvSource;


    /// <summary>
    /// Path to scene files
    /// </summary>
    private string _mainPath = "TVScenes/";

    /// <summary>
    /// Paths for scenes of every channel
    /// </summary>
    private string[] _channelPaths = new string[]
    {
        "News/", "Sport/", "Culture/", "Anime/"
    };

    /// <summary>
    /// Names of all scenes of every channel
    /// </summary>
    private string[][] _programNames = new[]
    {
        new[]
        {
            "News", "TalkShow", "NewsCensored", "TalkShowCensored"
        },

        new[]
        {
            "Kerling", "Basketball", "BasketballCensored", "KerlingCensored"
        },

        new[]
        {
            "Concert", "Theatre", "Nature", "Static", "TechnicalWorks"
        },

        new[]
        {
            "Shoujo", "Shounen", "ShoujoCensored", "ShounenCensored"
        }
    };

    /// <summary>
    /// Program propaganda states
    /// </summary>
    private bool[][] _programPropagandaStates = new[]
    {
        new[] { false, false, true, true },
        new[] { false, false, true, true },
        new[] { false, false, false, false, false },
        new[] { false, false, true, true }
    };


    /// <summary>
    /// Schedule of programs
    /// </summary>
    private int[][] _programsByDayIds = new[]
    {
        new[] { 0, 1, 1, 0 },
        new[] { 1, 0, 2, 1 },
        new[] { 0, 1, 0, 0 },
        new[] { 1, 3, 4, 1 },
        new[] { 3, 2, 3, 2 },
        new[] { 2, 3, 3, 3 }
    };

    /// <summary>
    /// Number of channels
    /// </summary>
    private int _channelCount = 4;

    /// <summary>
    /// Time of channel switch
    /// </summary>
    private float _channelSwitchTime = 0.6f;

    /// <summary>
    /// Time of number show
    /// </summary>
    private float _showNumberTime = 3f;

    /// <summary>
    /// Turn on time
    /// </summary>
    private float _turnOnTime = 2f;

    /// <summary>
    /// Minimal and maximal program timers
    /// </summary>
    private float _minProgramTime = 10f;
    private float _maxProgramTime = 20f;

    /// <summary>
    /// Minimal and maximal ad timers
    /// </summary>
    private float _minAdTime = 4f;
    private float _maxAdTime = 5f;

    /// <summary>
    /// Positions of every channel on screen
    /// </summary>
    private Vector2[] _channelPositions = new Vector2[]
    {
        new Vector2(50, 0f), new Vector2(-50f, 0f), new Vector2(0f, 50f), new Vector2(0f, -50f)
    };


    /// <summary>
    /// Spark time
    /// </summary>
    private float _sparkTime = 0.25f;


    /// <summary>
    /// Initalization
    /// </summary>
    public void Init()
    {
        // Init must run before TurnOn or LoadPrograms, because it allocates the per-channel timer,
        // flag and stats arrays used there.
        _foreground.Init();
        _foregroundSwitch.Init();
        _screenReflection.Init();

        _tvSource = GetComponent<AudioSource>();

        _programTimes = new float[_channelCount];
        _programTimers = new float[_channelCount];
        _programAdFlags = new bool[_channelCount];

        // Stats are jagged so each channel gets one slot per entry in _programNames; channel 2 has
        // five programs, the others four.
        _programsStatsTime = new float[_channelCount][];
        for (int i = 0; i < _channelCount; i++)
        {
            _programsStatsTime[i] = new float[_programNames[i].Length];
        }
        _propagandaStatsTime = 0f;
        _fullStatsTime = 0f;

        _foreground.AppearImmediately();
        _screenReflection.AppearImmediately();
        _foregroundSwitch.DisappearImmediately();

        _tvLight.enabled = false;
        _channelLogo.enabled = false;
        _firstNumber.enabled = false;
        _secondNumber.enabled = false;

        _channelSwitchWait = new WaitForSeconds(_channelSwitchTime);
        _showNumberWait = new WaitForSeconds(_showNumberTime);

        _spark.GetComponent<SpriteRenderer>().enabled = false;
        _sparkInitialScale = _spark.localScale;
    }


    /// <summary>
    /// Updates time of TV
    /// </summary>
    private void Update()
    {
        // Timers and stats advance only between TurnOn and TurnOff, so time spent with the TV off
        // or on the title screen counts nowhere.
        if (_isActive == false)
            return;

        // Channels are advanced before stats, so a programme that flips to an ad this frame stops
        // counting in the same frame.
        ManageChannels();
        ManageStats();
    }

    /// <summary>
    /// Loads programs for corresponding day
    /// </summary>
    /// <param name="dayId">Day id</param>
    public void LoadPrograms(int dayId)
    {
        _curDay = dayId;

        _curPrograms = new GameObject[_channelCount];
        for (int i = 0; i < _channelCount; i++)
        {
            // Each row of _programsByDayIds holds one program index per channel; day 3 gives
            // channel 2 index 4, which loads Culture/TechnicalWorks. dayId must be within the six
            // schedule rows.
            _curPrograms[i] = Resources.Load<GameObject>(_mainPath + _channelPaths[i] + _programNames[i][_programsByDayIds[dayId][i]]);
        }
    }

    /// <summary>
    /// Turns on TV
    /// </summary>
    public void TurnOn()
    {
        _tvSource.Play();

        _foreground.Appear(turnOnTime: _turnOnTime);
        _screenReflection.Appear(turnOnTime: _turnOnTime);
        _foregroundSwitch.DisappearImmediately();

        _tvLight.enabled = true;

        _curScenes = new TVScene[_channelCount];

        for (int i = 0; i < _channelCount; i++)
        {
            _programTimers[i] = 0f;

            // Channel 2 programmes 3 and 4 never start in an ad break; every other channel starts
            // in an ad or a programme at random.
            if (i == 2 && (_programsByDayIds[_curDay][i] == 3 || _programsByDayIds[_curDay][i] == 4))
            {
                _programAdFlags[i] = false;
            }
            else
            {
                _programAdFlags[i] = CoolMath.FlipCoin();
            }

            if (_programAdFlags[i])
            {
                // An ad lasts 4 to 5 seconds and a programme 10 to 20, so a channel cycles roughly
                // every 14 to 25 seconds.
                _programTimes[i] = UnityEngine.Random.Range(_minAdTime, _maxAdTime);
            }
            else
            {
                _programTimes[i] = UnityEngine.Random.Range(_minProgramTime, _maxProgramTime);
            }

            _channelContainers[i].localPosition = _channelPositions[i];
        }

        // The starting channel is random. _curProgram must be set before ChooseChannel and before
        // the first ManageStats call indexes the stats with it.
        _curChannel = UnityEngine.Random.Range(0, _channelCount);
        _curProgram = _programsByDayIds[_curDay][_curChannel];
        _secondNumber.sprite = _numbers[_curChannel];

        // ChooseChannel runs before StartChannel so _curChannel is final when StartChannel decides
        // which scene is unmuted.
        ChooseChannel();
        for (int i = 0; i < _channelCount; i++)
        {
            SetProgram(i);
            StartChannel(i);
        }

        if (_numberCoroutine != null)
        {
            StopCoroutine(_numberCoroutine);
        }
        _numberCoroutine = StartCoroutine(_onShowNumber());

        _isActive = true;
    }

    /// <summary>
    /// Turns off TV
    /// </summary>
    public void TurnOff()
    {
        // Every coroutine on this object is stopped first, including the switch and number
        // sequences, so none can touch the scenes destroyed below; the spark coroutine is started
        // after this.
        StopAllCoroutines();

        _tvSource.Play();

        _foreground.AppearImmediately();
        _screenReflection.AppearImmediately();

        StartCoroutine(_onShowSpark());

        _tvLight.enabled = false;

        ClearPrograms();

        _isActive = false;
    }

    /// <summary>
    /// Sets program on next channel
    /// </summary>
    public void SetNextChannel()
    {
        // The old channel is muted now; the new one is unmuted only when the switch overlay ends
        // in _onChannelSwitch, which keeps the static silent.
        _curScenes[_curChannel].MuteSound();
        _curChannel++;
        // Channel ids wrap around, so from channel 3 Next goes to 0 and from 0 Previous goes to 3.
        if (_curChannel == _channelCount)
        {
            _curChannel = 0;
        }
        _secondNumber.sprite = _numbers[_curChannel];

        _curProgram = _programsByDayIds[_curDay][_curChannel];

        ChooseChannel();

        SwitchChannel();
    }

    /// <summary>
    /// Sets program on previous channel
    /// </summary>
    public void SetPreviousChannel()
    {
        _curScenes[_curChannel].MuteSound();
        _curChannel--;
        if (_curChannel < 0)
        {
            _curChannel = _channelCount - 1;
        }
        _secondNumber.sprite = _numbers[_curChannel];

        _curProgram = _programsByDayIds[_curDay][_curChannel];


        ChooseChannel();


        SwitchChannel();
    }

    /// <summary>
    /// Shows game title, when player won
    /// </summary>
    public void ShowGameTitle()
    {
        _tvLight.enabled = true;

        _foreground.DisappearImmediately();
        _screenReflection.DisappearImmediately();
        _gameTitle.SetActive(true);

        // The title screen plays the static clip, and hiding it restores the switch clip that
        // TurnOn and TurnOff play.
        _tvSource.clip = _static;
        _tvSource.Play();
    }

    /// <summary>
    /// Hides game title
    /// </summary>
    public void HideGameTitle()
    {
        _tvLight.enabled = false;

        _foreground.AppearImmediately();
        _screenReflection.AppearImmediately();
        _gameTitle.SetActive(false);

        _tvSource.Stop();
        _tvSource.clip = _switch;
    }


    /// <summary>
    /// Gets loyalty percentage
    /// </summary>
    /// <returns>Percentage</returns>
    public int GetLoyaltyPercent()
    {
        // With no programme time watched, zero is returned instead of dividing by zero.
        if (_fullStatsTime <= 0f)
            return 0;

        // Ad time is excluded from both totals, so 30 s of propaganda out of 120 s watched gives
        // 25; the cast truncates toward zero.
        return (int)((_propagandaStatsTime / _fullStatsTime) * 100f);
    }

    /// <summary>
    /// Gets users favorite channel
    /// </summary>
    /// <returns>Users favourite id</returns>
    public int GetFavChannel()
    {
        // Returns -1 when no channel has any watched time; ties keep the lower channel id, because
        // only a strictly greater total replaces it.
        int chId = -1;
        float maxTime = 0f;
        float curTime = 0f;

        for (int i = 0; i < _programsStatsTime.Length; i++)
        {
            curTime = 0f;
            for (int k = 0; k < _programsStatsTime[i].Length; k++)
            {
                curTime += _programsStatsTime[i][k];
            }

            if (curTime > maxTime)
            {
                maxTime = curTime;
                chId = i;
            }
        }

        return chId;
    }

    /// <summary>
    /// Manages player statistic
    /// </summary>
    private void ManageStats()
    {
        // Ad breaks count toward neither the loyalty ratio nor the favourite-channel totals.
        if (_programAdFlags[_curChannel] == false)
        {
            _fullStatsTime += Time.deltaTime;
            // _curProgram is the scheduled program index for the day, so it also indexes the
            // propaganda flags and the stats row of this channel.
            if (_programPropagandaStates[_curChannel][_curProgram])
            {
                _propagandaStatsTime += Time.deltaTime;
            }
            _programsStatsTime[_curChannel][_curProgram] += Time.deltaTime;
        }
    }

    /// <summary>
    /// Manages all channels
    /// </summary>
    private void ManageChannels()
    {
        for (int i = 0; i < _channelCount; i++)
        {
            _programTimers[i] += Time.deltaTime;
            if (_programTimers[i] >= _programTimes[i])
            {
                // The timer is reset to zero rather than reduced by _programTimes, so overshoot
                // from a long frame is dropped.
                _programTimers[i] = 0f;

                if (i == 2 && (_programsByDayIds[_curDay][i] == 3 || _programsByDayIds[_curDay][i] == 4))
                {
                    _programAdFlags[i] = false;
                }
                else
                {
                    // Outside the channel 2 exception, each expiry toggles between ad and
                    // programme, so the two alternate.
                    _programAdFlags[i] = !_programAdFlags[i];
                }

                if (_programAdFlags[i])
                {
                    _programTimes[i] = UnityEngine.Random.Range(_minAdTime, _maxAdTime);
                }
                else
                {
                    _programTimes[i] = UnityEngine.Random.Range(_minProgramTime, _maxProgramTime);
                }

                // Every expiry calls SetProgram and StartChannel again for that channel, whether
                // or not it is the one on screen.
                SetProgram(i);
                StartChannel(i);
            }
        }
    }

    /// <summary>
    /// Clears programs
    /// </summary>
    private void ClearPrograms()
    {
        // TurnOn must have run first, because _curScenes is null after this and until the next
        // TurnOn.
        for (int i = 0; i < _curScenes.Length; i++)
        {
            _curScenes[i].DestroyScene();
        }
        _curScenes = null;

        _curPrograms = null;
        // The loaded prefab references are dropped before unloading, so those assets can be
        // released.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Switches channels containers smoothly
    /// </summary>
    private void ChooseChannel()
    {
        // Every container is first moved to its off-screen slot, 50 units along one axis; only the
        // selected channel is then placed at the origin.
        for (int i = 0; i < _channelCount; i++)
        {
            _channelContainers[i].localPosition = _channelPositions[i];
        }

        _channelContainers[_curChannel].localPosition = Vector3.zero;


        // Channel 2 hides its logo only for program 3, not for 4, unlike the ad exceptions that
        // cover both.
        if (_curChannel == 2 && _programsByDayIds[_curDay][_curChannel] == 3)
        {
            _channelLogo.enabled = false;
        }
        else
        {
            _channelLogo.sprite = _logos[_curChannel];
            _channelLogo.enabled = true;
        }
    }

    /// <summary>
    /// Plays switch sequence
    /// </summary>
    private void SwitchChannel()
    {
        // Restarting both sequences means that rapid presses always run the full 0.6 s overlay and
        // 3 s number display from the latest press.
        if (_switchCoroutine != null)
        {
            StopCoroutine(_switchCoroutine);
        }
        _switchCoroutine = StartCoroutine(_onChannelSwitch());

        if (_numberCoroutine != null)
        {
            StopCoroutine(_numberCoroutine);
        }
        _numberCoroutine = StartCoroutine(_onShowNumber());
    }

    /// <summary>
    /// Starts channel
    /// </summary>
    /// <param name="chId">Channel id</param>
    private void StartChannel(int chId)
    {
        _curScenes[chId].Activate();
        // Only the visible channel is heard; the others keep running muted so they stay in sync.
        if (chId == _curChannel)
        {
            _curScenes[chId].UnmuteSound();
        }
        else
        {
            _curScenes[chId].MuteSound();
        }
    }

    /// <summary>
    /// Sets program on channel: an ad while the channel is in advertisement mode, else the day's
    /// program
    /// </summary>
    /// <param name="chId">Channel id</param>
    private void SetProgram(int chId)
    {
        if (_curScenes[chId] != null)
        {
            _curScenes[chId].DestroyScene();
        }

        GameObject prefab = _programAdFlags[chId] ? _adsScenes[UnityEngine.Random.Range(0, _adsScenes.Length)] : _curPrograms[chId];

        _curScenes[chId] = Instantiate(prefab).GetComponent<TVScene>();
        _curScenes[chId].Init();
        _curScenes[chId].SetParent(_channelContainers[chId]);
    }

    private void ShowSpark()
    {

    }


    /// <summary>
    /// Shows spark
    /// </summary>
    /// <returns></returns>
    private IEnumerator _onShowSpark()
    {
        // t goes from 0 to 1 over _sparkTime (0.25 s), and only the y scale follows the curve, so
        // the spark collapses vertically.
        float t = CoolMath.FZero;
        Vector3 scale = _sparkInitialScale;

        _spark.GetComponent<SpriteRenderer>().enabled = true;
        while (t < CoolMath.FOne)
        {
            yield return null;
            t += Time.deltaTime / _sparkTime;
            if (t > CoolMath.FOne)
            {
                t = CoolMath.FOne;
            }

            scale.y = _sparkCurve.Evaluate(t) * _sparkInitialScale.y;
            _spark.localScale = scale;
        }
        _spark.GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Plays channel switch sequence
    /// </summary>
    /// <returns>Iterator</returns>
    private IEnumerator _onChannelSwitch()
    {
        // The switch overlay is shown at full opacity for _channelSwitchWait, which is cached in
        // Init so it is not reallocated on every switch.
        _foregroundSwitch.AppearImmediately(CoolMath.FOne);

        yield return _channelSwitchWait;

        _foregroundSwitch.DisappearImmediately();

        _curScenes[_curChannel].UnmuteSound();
    }

    /// <summary>
    /// Second number sequence
    /// </summary>
    /// <returns>Iterator</returns>
    private IEnumerator _onShowNumber()
    {
        // The number sprites hide after 3 s unless a newer switch restarts this coroutine.
        _firstNumber.enabled = true;
        _secondNumber.enabled = true;

        yield return _showNumberWait;

        _firstNumber.enabled = false;
        _secondNumber.enabled = false;
    }
}
