/*
 * Pause menu panel that, when opened, shows lives, weapon energy bars and collected slates, and
 * while open redraws the selection highlight and the Zon label. Both ShowMenu overloads set the
 * open flag, refresh the slates and scale each of the nine energy bars from WeaponDataCenter
 * counts. OnUpdate then reads UIWeaponSwitcher's static weaponIndex, menuIndex and isRightSideMenu
 * to highlight one item. Initialize has to run before the menu is open during OnUpdate, because it
 * caches the player used for the life bar.
 */
using UnityEngine;

public class UIPlayMenu : MonoBehaviour
{
    #region - Attribute -

    [SerializeField]
    [Header("Main")]
    [Tooltip("能量")]
    private GameObject m_layoutObject;

    [SerializeField]
    [Header("Label Group")]
    [Tooltip("顯示1UP數量的Label")]
    private UILabel m_1upLabel;

    [SerializeField]
    [Tooltip("顯示E罐數量的Label")]
    private UILabel m_canLabel;

    [SerializeField]
    [Tooltip("傳統切換模式的Sprite")]
    private UI2DSprite m_menuLifeEnergy;

    [SerializeField]
    private UI2DSprite m_menu1UP;

    [SerializeField]
    private UI2DSprite m_menuPlayer;

    /// <summary>
    /// Nine left-column entries, indexed like weaponIndex. Neither OnUpdate nor Initialize ever
    /// hides entry 0.
    /// </summary>
    [SerializeField]
    private UIMenuItem[] m_menuItem = new UIMenuItem[9];

    /// <summary>
    /// Two right-column entries, indexed by UIWeaponSwitcher.menuIndex when isRightSideMenu is set.
    /// </summary>
    [SerializeField]
    private UIMenuItem[] m_menuItemRight = new UIMenuItem[2];

    [SerializeField]
    [Header("Sprite Group")]
    private Sprite m_grayEnergy;

    [SerializeField]
    private Sprite m_selectedEnergy;

    [SerializeField]
    private UI2DSprite[] m_slates = new UI2DSprite[9];

    /// <summary>
    /// Index 0 is the image for a slate not yet obtained. Indices 1 to 8 hold each slate's obtained
    /// image.
    /// </summary>
    [SerializeField]
    private Sprite[] m_slateSpriteList = new Sprite[9];

    /// <summary>
    /// Both lists are indexed by weaponIndex, so they need an entry for every weapon index in use.
    /// </summary>
    [SerializeField]
    private Sprite[] m_menuPlayerSpriteList = new Sprite[9];

    [SerializeField]
    private Sprite[] m_menu1upSpriteList = new Sprite[9];

    private string m_zonString = "ZON:";

    /// <summary>
    /// ShowMenu() toggles this and ShowMenu(bool) sets it. OnUpdate does nothing while it is false.
    /// </summary>
    private bool m_isMenuOpen = false;

    private float m_lifeRatio;

    private float m_standRatio;

    private float m_iceRatio;

    private float m_acidRatio;

    private float m_flameRatio;

    private float m_stormRatio;

    private float m_thunderRatio;

    private float m_earthRatio;

    private float m_soundwaveRatio;

    private float m_lightRatio;

    private int m_lastLifeCount;

    private int m_lastZonCount;

    private PlayerMainController m_player;

    #endregion

    #region - Menu Display -

    public void ShowMenu()
    {
        // This flips the open state, so a second call closes the menu. The slates, label and bars
        // are refreshed even when closing.
        m_isMenuOpen = !m_isMenuOpen;
        UpdateSlateGetProgress();
        m_layoutObject.SetActive(m_isMenuOpen);

        // Each open starts with the selection on the left column.
        UIWeaponSwitcher.isRightSideMenu = false;
        // Shows lives minus one, clamped to 0..30 in two digits. Life 1 gives 00, Life 5 gives 04
        // and Life 40 gives 30.
        m_1upLabel.text = Mathf.Clamp(GameDataCenter.Life - 1, 0, 30).ToString("00");

        //------------------------------------------------------------

        m_standRatio = WeaponDataCenter.instance.standAttribute.count * 0.035714284f;
        // Only the y scale changes and x is kept. The ratio is count times 0.035714284, so a count
        // of 14 gives about 0.5 and a count of 28 gives about 1.0.
        m_menuItem[0].energy.transform.localScale = new Vector2(m_menuItem[0].energy.transform.localScale.x, m_standRatio);

        m_iceRatio = WeaponDataCenter.instance.iceAttribute.count * 0.035714284f;
        m_menuItem[1].energy.transform.localScale = new Vector2(m_menuItem[1].energy.transform.localScale.x, m_iceRatio);

        m_acidRatio = WeaponDataCenter.instance.acidAttribute.count * 0.035714284f;
        m_menuItem[2].energy.transform.localScale = new Vector2(m_menuItem[2].energy.transform.localScale.x, m_acidRatio);

        m_flameRatio = WeaponDataCenter.instance.flameAttribute.count * 0.035714284f;
        m_menuItem[3].energy.transform.localScale = new Vector2(m_menuItem[3].energy.transform.localScale.x, m_flameRatio);

        m_stormRatio = WeaponDataCenter.instance.stormAttribute.count * 0.035714284f;
        m_menuItem[4].energy.transform.localScale = new Vector2(m_menuItem[4].energy.transform.localScale.x, m_stormRatio);

        m_thunderRatio = WeaponDataCenter.instance.thunderAttribute.count * 0.035714284f;
        m_menuItem[5].energy.transform.localScale = new Vector2(m_menuItem[5].energy.transform.localScale.x, m_thunderRatio);

        m_earthRatio = WeaponDataCenter.instance.earthAttribute.count * 0.035714284f;
        m_menuItem[6].energy.transform.localScale = new Vector2(m_menuItem[6].energy.transform.localScale.x, m_earthRatio);

        m_soundwaveRatio = WeaponDataCenter.instance.soundwaveAttribute.count * 0.035714284f;
        m_menuItem[7].energy.transform.localScale = new Vector2(m_menuItem[7].energy.transform.localScale.x, m_soundwaveRatio);

        m_lightRatio = WeaponDataCenter.instance.lightAttribute.count * 0.035714284f;
        m_menuItem[8].energy.transform.localScale = new Vector2(m_menuItem[8].energy.transform.localScale.x, m_lightRatio);

    }

    public void ShowMenu(bool isShow)
    {
        // This sets the open state directly and repeats the same refresh as ShowMenu(), so keep
        // the two bodies in step.
        m_isMenuOpen = isShow;
        UpdateSlateGetProgress();
        m_layoutObject.SetActive(isShow);

        UIWeaponSwitcher.isRightSideMenu = false;
        m_1upLabel.text = Mathf.Clamp(GameDataCenter.Life - 1, 0, 30).ToString("00");

        //------------------------------------------------------------

        m_standRatio = WeaponDataCenter.instance.standAttribute.count * 0.035714284f;
        m_menuItem[0].energy.transform.localScale = new Vector2(m_menuItem[0].energy.transform.localScale.x, m_standRatio);

        m_iceRatio = WeaponDataCenter.instance.iceAttribute.count * 0.035714284f;
        m_menuItem[1].energy.transform.localScale = new Vector2(m_menuItem[1].energy.transform.localScale.x, m_iceRatio);

        m_acidRatio = WeaponDataCenter.instance.acidAttribute.count * 0.035714284f;
        m_menuItem[2].energy.transform.localScale = new Vector2(m_menuItem[2].energy.transform.localScale.x, m_acidRatio);

        m_flameRatio = WeaponDataCenter.instance.flameAttribute.count * 0.035714284f;
        m_menuItem[3].energy.transform.localScale = new Vector2(m_menuItem[3].energy.transform.localScale.x, m_flameRatio);

        m_stormRatio = WeaponDataCenter.instance.stormAttribute.count * 0.035714284f;
        m_menuItem[4].energy.transform.localScale = new Vector2(m_menuItem[4].energy.transform.localScale.x, m_stormRatio);

        m_thunderRatio = WeaponDataCenter.instance.thunderAttribute.count * 0.035714284f;
        m_menuItem[5].energy.transform.localScale = new Vector2(m_menuItem[5].energy.transform.localScale.x, m_thunderRatio);

        m_earthRatio = WeaponDataCenter.instance.earthAttribute.count * 0.035714284f;
        m_menuItem[6].energy.transform.localScale = new Vector2(m_menuItem[6].energy.transform.localScale.x, m_earthRatio);

        m_soundwaveRatio = WeaponDataCenter.instance.soundwaveAttribute.count * 0.035714284f;
        m_menuItem[7].energy.transform.localScale = new Vector2(m_menuItem[7].energy.transform.localScale.x, m_soundwaveRatio);

        m_lightRatio = WeaponDataCenter.instance.lightAttribute.count * 0.035714284f;
        m_menuItem[8].energy.transform.localScale = new Vector2(m_menuItem[8].energy.transform.localScale.x, m_lightRatio);
    }

    #endregion

    #region - Update -

    public void OnUpdate()
    {
        // This runs only while the menu is open. A closed menu keeps its last drawn state.
        if (m_isMenuOpen)
        {
            // The label text is rebuilt on every update from the ZON: prefix and the current Zon
            // value.
            m_canLabel.text = m_zonString + GameDataCenter.Zon;

            // Player life uses the same factor as the weapon bars. Life 28 scales the bar to about
            // 1.0 and life 7 to about 0.25.
            m_lifeRatio = m_player.life * 0.035714284f;
            m_menuLifeEnergy.transform.localScale =
                new Vector2(m_menuLifeEnergy.transform.localScale.x, m_lifeRatio);

            for (int i = 0; i < m_menuItem.Length; i++)
            {
                // Every entry is first reset to gray with unselected sprites, so only the entry
                // picked below stays white.
                m_menuItem[i].item.color = Color.gray;
                m_menuItem[i].energy.sprite2D = m_grayEnergy;
                m_menuItem[i].icon.sprite2D = m_menuItem[i].iconUnselect;

                // Entry 0 stays visible whatever hasWeapon holds. Entries 1 to 8 follow
                // UIWeaponSwitcher.hasWeapon on each update.
                if (i == 0)
                {
                    continue;
                }

                m_menuItem[i].item.gameObject.SetActive(UIWeaponSwitcher.hasWeapon[i]);
            }

            //-------------------------------------------------------------------
            for (int i = 0; i < m_menuItemRight.Length; i++)
            {
                m_menuItemRight[i].item.color = Color.gray;
                m_menuItemRight[i].icon.sprite2D = m_menuItemRight[i].iconUnselect;
            }

            // One entry is highlighted. It is a right-column entry chosen by menuIndex, or a
            // left-column entry chosen by weaponIndex, which also gets the selected energy sprite.
            if (UIWeaponSwitcher.isRightSideMenu)
            {
                m_menuItemRight[UIWeaponSwitcher.menuIndex].item.color = Color.white;
                m_menuItemRight[UIWeaponSwitcher.menuIndex].icon.sprite2D = m_menuItemRight[UIWeaponSwitcher.menuIndex].iconSelected;
            }
            else
            {
                m_menuItem[UIWeaponSwitcher.weaponIndex].item.color = Color.white;
                m_menuItem[UIWeaponSwitcher.weaponIndex].energy.sprite2D = m_selectedEnergy;
                m_menuItem[UIWeaponSwitcher.weaponIndex].icon.sprite2D = m_menuItem[UIWeaponSwitcher.weaponIndex].iconSelected;
            }

            // The player and 1UP portraits follow weaponIndex even while the right column is
            // selected.
            m_menu1UP.sprite2D = m_menu1upSpriteList[UIWeaponSwitcher.weaponIndex];
            m_menuPlayer.sprite2D = m_menuPlayerSpriteList[UIWeaponSwitcher.weaponIndex];
        }
    }

    #region - Slate -

    private void UpdateSlateGetProgress()
    {
        // Slots 1 to 8 are checked and m_slates[0] is never changed here. With isSlateGet[3] true
        // and isSlateGet[4] false, slate 3 shows its own sprite and slate 4 shows list entry 0.
        for (int i = 1; i < 9; i++)
        {
            if (GameDataCenter.isSlateGet[i])
            {
                m_slates[i].sprite2D = m_slateSpriteList[i];
            }
            else
            {
                m_slates[i].sprite2D = m_slateSpriteList[0];
            }
        }
    }

    #endregion

    #endregion

    #region - Initialize -

    public void Initialize()
    {
        // Caches the player for OnUpdate's life bar and starts hidden. Entries 1 to 8 are shown
        // from saved isWeaponGet until an open menu's OnUpdate switches them to hasWeapon.
        m_player = PlayDataCenter.instance.player;
        m_layoutObject.SetActive(false);

        for (int i = 1; i < m_menuItem.Length; i++)
        {
            m_menuItem[i].item.gameObject.SetActive(GameDataCenter.isWeaponGet[i]);
        }
    }

    #endregion
}

/// <summary>
/// Serializable bundle of one menu entry's widgets and its two icon sprites, which OnUpdate swaps
/// as the selection changes.
/// </summary>
[System.Serializable]
public sealed class UIMenuItem
{
    [Tooltip("武器Label")]
    public UILabel item;

    [Tooltip("能源條")]
    public UI2DSprite energy;

    [Tooltip("圖示")]
    public UI2DSprite icon;

    [Tooltip("未選中圖示")]
    public Sprite iconUnselect;

    [Tooltip("己選中圖示")]
    public Sprite iconSelected;
}
