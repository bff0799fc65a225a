/*
 * Play-screen UI hub that holds the menu, status and weapon switcher panels and forwards calls to
 * them. The status panel updates each frame in Update. The weapon switcher and menu update only
 * when OnUpdate is called from outside. Initialize sets up the panels in this order: weapon
 * switcher, menu, status.
 */
using UnityEngine;

public class UIPlayMainController : MonoBehaviour
{
    [SerializeField]
    [Header("Reference Object")]
    private UIPlayMenu m_menu;

    [SerializeField]
    private UIPlayStatus m_status;

    [SerializeField]
    private UIWeaponSwitcher m_weaponSwitcher;

    void Awake()
    {

    }

    void Update()
    {
        // This runs every frame with no pause or menu check.
        m_status.OnUpdate();
    }

    #region - Status -

    public void ShowReadyLabel(bool show)
    {
        m_status.ShowReadyLabel(show);
    }

    #endregion

    #region - Menu -

    public void ShowMenu()
    {
        m_menu.ShowMenu();
    }

    public void ShowMenu(bool isShow)
    {
        m_menu.ShowMenu(isShow);
    }
    #endregion

    #region - Weapon Switcher -

    /// <summary>
    /// Update does not call this. The menu's OnUpdate only redraws while the menu is open.
    /// </summary>
    public void OnUpdate()
    {
        m_weaponSwitcher.OnUpdate();
        m_menu.OnUpdate();
    }

    #endregion

    #region - Initialize -

    public void Initialize()
    {
        m_weaponSwitcher.Initialize();

        m_menu.Initialize();

        m_status.Initialize();
    }

    #endregion


    public void ResetWeaponIndex()
    {
        m_weaponSwitcher.ResetWeaponIndex();
    }

    public void ShowBossStatus(bool isShow)
    {
        m_status.ShowBossStatus(isShow);
    }

    public void ShowPlayerStatus(bool isShow)
    {
        m_status.ShowPlayerStatus(isShow);
    }

    public void ShowWeaponUI(bool isShow)
    {
        m_weaponSwitcher.ShowWeaponUI(isShow);
    }

    /// <summary>
    /// This writes the switcher's isPause field directly instead of calling a method on it.
    /// </summary>
    public void SetPause(bool pause)
    {
        m_weaponSwitcher.isPause = pause;
    }

    public void UpdateOnReady()
    {
        m_status.UpdateOnReadyLabel();
    }

    public void OnStart()
    {
        m_status.OnStart();
    }

    public void SetBossValue(int life)
    {
        m_status.bossLife = life;
    }

    //==================================================================
    // Show checkpoint icon when player reach at checkpoint.
    //==================================================================
    public void StartShowCheckpointEffect()
    {
        m_status.StartShowCheckpointEffect();
    }

    public void ShowCheckpointSprite(bool show)
    {
        m_status.ShowCheckpointSprite(show);
    }
}
