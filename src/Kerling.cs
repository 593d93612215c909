using UnityEngine;

/// <summary>
/// Сцена World Cup Curling
/// </summary>
public class Kerling : TVScene
{
    #region SERIALIZABLE FIELDS
    /// <summary>
    /// Компонент кадра с разгоном игроков
    /// </summary>
    [SerializeField]
    private KerlingBoost _boost;
    /// <summary>
    /// Компонент кадра с ударом по земле
    /// </summary>
    [SerializeField]
    private KerlingHit _hit;
    /// <summary>
    /// Флаг вырезанного варианта
    /// </summary>
    [SerializeField]
    private bool _isCensored;
    #endregion
    #region MEMBER FIELDS
    /// <summary>
    /// Id команды из набора
    /// </summary>
    private int _curTeamId;
    /// <summary>
    /// Источник звука толпы
    /// </summary>
    private AudioSource _crowdSource;
    /// <summary>
    /// Источник звука комнаты
    /// </summary>
    private AudioSource _noiseSource;
    /// <summary>
    /// Количество команд
    /// </summary>
    private int _teamCount = CoolMath.Two;
    #endregion
    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    public override void Init() {
        base.Init();
        _boost.Init(OnBoostEnd);
        // The hit shot can stop the room noise midway, which is why it gets its own callback.
        _hit.Init(OnHitEnd, OnStopNoise);
        // Indexes KerlingBoost's per-team players, so it must stay below its _teamCount.
        _curTeamId = Random.Range(0, _teamCount);
        AudioSource[] sources = GetComponents<AudioSource>();
        // This relies on the component order: the first AudioSource is the crowd and the second is
        // the room noise.
        _crowdSource = sources[0];
        _noiseSource = sources[1];
    }

    #region IActivatable INTERFACE
    /// <summary>
    /// Запуск сцены
    /// </summary>
    public override void Activate() {
        base.Activate();
        _crowdSource.Play();
        _noiseSource.Play();
        _hit.Deactivate();
        _boost.Activate(_curTeamId);
    }
    /// <summary>
    /// Деактивировать компоненты и остановить корутины
    /// </summary>
    public override void DestroyScene() {
        _boost.Deactivate();
        _hit.Deactivate();
        _crowdSource.Stop();
        _noiseSource.Stop();
        base.DestroyScene();
    }
    #endregion

    /// <summary>
    /// Выключить все звуки
    /// </summary>
    public override void MuteSound() {
        _crowdSource.volume = CoolMath.FZero;
        _noiseSource.volume = CoolMath.FZero;
        _hit.MuteSound();
    }
    /// <summary>
    /// Включить все звуки
    /// </summary>
    public override void UnmuteSound() {
        _crowdSource.volume = CoolMath.FOne;
        _noiseSource.volume = CoolMath.FOne;
        _hit.UnmuteSound();
    }
    /// <summary>
    /// Остановить звук комнаты
    /// </summary>
    private void OnStopNoise() {
        _noiseSource.Stop();
    }
    /// <summary>
    /// Метод обратного вызова при завершении кадра с разгоном игроков
    /// </summary>
    private void OnBoostEnd() {
        // This guard keeps a pending timed callback from restarting the shots after DestroyScene.
        if (_isActive) {
            _boost.Deactivate();
            _hit.Activate(_curTeamId, _isCensored);
        }
    }
    /// <summary>
    /// Метод обратного вызова при завершении кадра с ударом по земле
    /// </summary>
    private void OnHitEnd() {
        if (_isActive) {
            _hit.Deactivate();
            // Teams alternate after each hit: 0, 1, 0, … for two teams.
            _curTeamId = (_curTeamId + 1) % _teamCount;
            _boost.Activate(_curTeamId);
            // The room noise is restarted here because OnStopNoise may have stopped it during the
            // hit.
            _noiseSource.Play();
        }
    }
}
