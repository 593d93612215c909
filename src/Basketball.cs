using System.Collections.Generic;
using UnityEngine;

public enum BasketballTeamId {
    Salon = 0,
    University = 1,
    OneWinner = 2,
    BestTeam = 3
}
/// <summary>
/// Стадион с игроками, бегущими к мячу и трибуны зрителей
/// </summary>
public class Basketball : TVScene
{
    #region SERIALIZABLE FIELDS
    /// <summary>
    /// Компонент стадиона
    /// </summary>
    [SerializeField]
    private Field _field;
    /// <summary>
    /// Компонент кадра с игроком
    /// </summary>
    [SerializeField]
    private CloseUp _closeUp;
    /// <summary>
    /// Флаг вырезанного варианта
    /// </summary>
    [SerializeField]
    private bool _isCensored;
    #endregion
    #region MEMBER FIELDS
    /// <summary>
    /// Компонент-источник звука зрителей
    /// </summary>
    private AudioSource _crowdSource;
    #endregion
    /// <summary>
    /// Инициализировать компоненты
    /// </summary>
    public override void Init() {
        // Team ids are chosen once per Init, so both shots keep the same two teams across every
        // cycle until Init runs again.
        base.Init();
        _crowdSource = GetComponent<AudioSource>();
        int plOneId;
        int plTwoId;
        if (!_isCensored) {
            List<int> availIds = new List<int>();
            availIds.Add((int)BasketballTeamId.Salon);
            availIds.Add((int)BasketballTeamId.University);
            availIds.Add((int)BasketballTeamId.OneWinner);
            availIds.Add((int)BasketballTeamId.BestTeam);
            // Removing the first pick before drawing again guarantees two different teams; the
            // list must hold at least two ids.
            plOneId = availIds[Random.Range(0, availIds.Count)];
            availIds.Remove(plOneId);
            plTwoId = availIds[Random.Range(0, availIds.Count)];
        }
        else {
            // The censored variant always uses this fixed pair instead of a random draw.
            plOneId = (int)BasketballTeamId.Salon;
            plTwoId = (int)BasketballTeamId.University;
        }
        _field.Init(OnFieldEnd, plOneId, plTwoId);
        _closeUp.Init(OnCloseUpEnd, plOneId, plTwoId);
    }
    #region IActivatable INTERFACE
    /// <summary>
    /// Активировать сцену
    /// </summary>
    public override void Activate() {
        base.Activate();
        // The close-up is hidden first so each activation starts from the wide court shot.
        _closeUp.Deactivate();
        _field.Activate();
        _crowdSource.Play();
    }
    /// <summary>
    /// Деактивировать компоненты и остановить корутины
    /// </summary>
    public override void DestroyScene() {
        _field.Deactivate();
        _closeUp.Deactivate();
        _crowdSource.Stop();
        base.DestroyScene();
    }
    #endregion
    /// <summary>
    /// Выключить звук зрителей
    /// </summary>
    public override void MuteSound() {
        _crowdSource.volume = CoolMath.FZero;
        _field.MuteSound();
        _closeUp.MuteSound();
    }
    /// <summary>
    /// Включить звук зрителей
    /// </summary>
    public override void UnmuteSound() {
        _crowdSource.volume = CoolMath.FOne;
        _field.UnmuteSound();
        _closeUp.UnmuteSound();
    }
    /// <summary>
    /// Метод обратного вызова при завершении сцены стадиона
    /// </summary>
    /// <param name="bDir">Направление броска мяча</param>
    private void OnFieldEnd(float bDir) {
        // Callbacks can arrive after the scene stops; without this check a stopped scene would
        // switch shots again.
        if (_isActive) {
            _field.Deactivate();
            // The throw direction from the field shot drives the close-up's mirroring and player
            // choice.
            _closeUp.Activate(bDir, _isCensored);
        }
    }
    /// <summary>
    /// Метод обратного вызова при завершении кадра с игроком
    /// </summary>
    private void OnCloseUpEnd() {
        // Same guard as above: the loop between the two shots only continues while the scene is
        // active.
        if (_isActive) {
            _closeUp.Deactivate();
            _field.Activate();
        }
    }
}
