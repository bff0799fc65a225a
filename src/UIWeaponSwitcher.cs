/*
 * Handles weapon and support-dog selection, both in play and on the pause menu. The selection
 * lives in static fields that other code reads through static properties such as weaponIndex,
 * menuIndex, dogIndex and isRightSideMenu. Initialize must run first: it caches the player and the
 * reference transform the UI follows, resets the weapon index and fills hasWeapon from
 * GameDataCenter.isWeaponGet, with slot 0 always owned. OnUpdate is then called every frame. While
 * PlayCore is paused it routes input to a two-column pause menu; otherwise Next/Prev cycle through
 * owned weapons with a timed classic icon, and holding Call opens the dog selector. Weapon indices
 * run 0–8 and dog indices 0–2, wrapping at both ends.
 */
using UnityEngine;

public class UIWeaponSwitcher : MonoBehaviour
{
    /// <summary>
    /// When true, each Next/Prev also fills the left and right classic renderers with the
    /// neighbouring owned weapons.
    /// </summary>
    [SerializeField, Header("Attribute")]
    private bool m_isShowClassicSpriteSideBySide = false;
    
    /// <summary>方向鍵輸入值（水平）。</summary>
    float m_horizontalInput = 0;

    /// <summary>方向鍵輸入值（垂直）。</summary>
    float m_verticalInput = 0;

    /// <summary>選擇武器圖示的顯示計時器。</summary>
    float m_selectWeaponTimer = 0;
    
    float m_selectDogTimer = 0;

    /// <summary>是否在倒數武器使用介面。</summary>
    bool m_isCountdownOfWeapon = false;

    /// <summary>是否在倒數使用獵犬介面。</summary>
    bool m_isCountdownOfDog = false;

    /// <summary>是否在選擇獵犬 / 開啟選擇獵犬按鈕的狀態。</summary>
    bool m_isOnSelectDog = false;

    /// <summary>
    /// Position the whole switcher is moved to at the end of each unpaused OnUpdate. It is
    /// refreshed from m_refPosition only in SwitchWeaponByClassic (when Call is not held) and in
    /// SwitchDog, so at other times the UI stays where it last was.
    /// </summary>
    Vector2 m_refPos;

    /// <summary>
    /// Assigned in the inspector or, if empty, found by hierarchy path in Initialize.
    /// </summary>
    Transform m_refPosition = null;
    Transform m_cameraTrans = null;

    /// <summary>圖示顯示的時間。</summary>
    [SerializeField] private float m_iconDisplayTime = 2;

    /// <summary>新世代的圖示的圖片。</summary>
    [SerializeField] private SpriteRenderer[] m_newAgeIcon = new SpriteRenderer[9];

    /// <summary>使用中的舊世代的圖示的圖片。</summary>
    [SerializeField] private Sprite[] m_classicSprites = new Sprite[9];

    /// <summary>未使用中的舊世代的圖示的圖片。</summary>
    [SerializeField] private Sprite[] m_classicsUnuseSprites = new Sprite[9];

    /// <summary>
    /// Dog arrays are indexed by dog index 0–2; the main renderer uses this list and the side
    /// renderers use the unused list.
    /// </summary>
    [SerializeField, Header("Dog Sprite")]
    /// <summary>獵犬的圖示的圖片。</summary>
    private Sprite[] m_dogSpriteList = new Sprite[3];

    /// <summary>未使用中的獵犬的圖示的圖片</summary>
    [SerializeField] private Sprite[] m_dogUnuseSpriteList = new Sprite[3];

    [SerializeField, Header("Reference Object")]
    private SpriteRenderer m_selectFrameSpriteRenderer;
    [SerializeField, Header("New-Age Sprite")]
    private GameObject m_newAgeRenderer;
    [SerializeField, Header("Classic Sprite")]
    private SpriteRenderer m_classicSpriteRendererMain;
    [SerializeField]
    private SpriteRenderer m_classicSpriteRendererLeft;
    [SerializeField]
    private SpriteRenderer m_classicSpriteRendererRight;

    [SerializeField, Header("Dog Sprite Renderer")]
    private SpriteRenderer m_dogSpriteRendererMain;
    [SerializeField]
    private SpriteRenderer m_dogSpriteRendererLeft;
    [SerializeField]
    private SpriteRenderer m_dogSpriteRendererRight;

    PlayerMainController m_player;
    public bool isPause { get; set; }

    /// <summary>
    /// Static, so the pause-menu column is shared across instances and can be read or set through
    /// isRightSideMenu; Initialize resets it to the weapon column.
    /// </summary>
    static bool m_isRightSideMenu = false;

    float m_startSwitchDogTimer = 0;

    #region ----------friends-----

    Vector2[] weaponIconPos = new Vector2[9];
    /// <summary>
    /// Ownership for each weapon slot, rebuilt by Initialize. The skip loops rely on slot 0 being
    /// true, so a search for the next weapon ends on an owned slot.
    /// </summary>
    public static bool[] hasWeapon = new bool[9];

    static int s_weaponIndex = 0;    // 武器索引

    /// <summary>
    /// Pause-menu item in the right column, 0–4: exit stage, Zon recovery, then the three dogs 0–2.
    /// </summary>
    static int s_menuIndex = 0;      // 選單索引

    static int s_dogIndex = 0;       // 獵犬索引

    /// <summary>
    /// Falls back to 0 when the stored index points at a weapon that is not owned, so readers such
    /// as UIPlayStatus see an owned slot.
    /// </summary>
    public static int weaponIndex { get { if (!hasWeapon[s_weaponIndex]) { return 0; } else { return s_weaponIndex; } } }

    public static int menuIndex { get { return s_menuIndex; } }
    
    public static int dogIndex { get { return s_dogIndex; } }

    /// <summary>是否在右側菜單</summary>
    public static bool isRightSideMenu { get { return m_isRightSideMenu; } set { m_isRightSideMenu = value; } }
    
    #endregion

    public void OnUpdate()
    {
        // Paused input goes only to the pause menu; none of the in-play selection, positioning or
        // death handling below runs.
        if (PlayCore.instance.isPause)
        {
            SwitchWeaponByPauseMenu();
        }
        else
        {
            for (int i = 0; i < 9; i++)
            {
                weaponIconPos[i] = m_newAgeIcon[i].transform.position;
            }

            // Switching is locked while the player has a bullet in use; the classic icon and its
            // countdown are cancelled instead.
            if (!m_player.isAnyBulletOnUse)
            {
                SwitchWeaponByClassic();
            }
            else
            {
                m_selectWeaponTimer = 0;
                
                m_isCountdownOfWeapon = false;

                m_classicSpriteRendererMain.gameObject.SetActive(false);
            }

            // A fresh Call press restarts the dog selector: its timers and countdown reset and the
            // dog icon shows. Any weapon icon countdown is also cancelled, so the weapon icon is
            // hidden while a dog is chosen.
            if (InputController.instance.GetKeyDown(InputController.Call) ||
                InputController.instance.GetKeyDown(InputController.CallByButton))
            {
                m_startSwitchDogTimer = 0;
                m_selectDogTimer = 0;
                m_isCountdownOfDog = false;

                m_dogSpriteRendererMain.gameObject.SetActive(true);
                m_selectWeaponTimer = 0;

                m_isCountdownOfWeapon = false;
                m_classicSpriteRendererMain.gameObject.SetActive(false);

                m_isOnSelectDog = true;
            }

            // Stays true after Call is released until SwitchDog's countdown expires or a Next/Prev
            // weapon switch clears it.
            if (m_isOnSelectDog)
            {
                SwitchDog();
            }

            // Applied every unpaused frame, after the selection code above has had the chance to
            // refresh m_refPos.
            transform.position = m_refPos;

            // Checked last, so a dead player's icons are hidden even if this frame's input has
            // just shown them.
            if (m_player.isDead)
            {
                ShowWeaponUI(false);
            }
        }
    }

    /// <summary>
    /// Toggles the classic weapon icon, the dog icon and the new-age renderer together.
    /// </summary>
    public void ShowWeaponUI(bool isShow)
    {
        m_classicSpriteRendererMain.gameObject.SetActive(isShow);
        m_dogSpriteRendererMain.gameObject.SetActive(isShow);

        m_newAgeRenderer.SetActive(isShow);
    }

    void SwitchWeaponByPauseMenu()
    {
        // In the right column the menu items move only while the player is not recovering; the
        // left column is the weapon list.
        if (m_isRightSideMenu)
        {
            if(!m_player.isRecovering)
            {
                // Left or Right flips back to the weapon column, and s_menuIndex keeps its value.
                if(InputController.instance.isAxisLeftClick ||
                   InputController.instance.isAxisRightClick ||
                   InputController.instance.GetKeyDown(InputController.Left) ||
                   InputController.instance.GetKeyDown(InputController.Right))
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    m_isRightSideMenu = !m_isRightSideMenu;
                }
                else if(InputController.instance.isAxisDownClick ||
                        InputController.instance.GetKeyDown(InputController.Down))
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    // Down and Up wrap across the five items: 4 goes to 0, and 0 goes to 4.
                    if(s_menuIndex < 4)
                    {
                        s_menuIndex += 1;
                    }
                    else
                    {
                        s_menuIndex = 0;
                    }
                }
                else if (InputController.instance.isAxisUpClick ||
                        InputController.instance.GetKeyDown(InputController.Up))
                {
                    AudioManager.instance.PlaySound(SoundType.UI_Select);
                    if (s_menuIndex > 0)
                    {
                        s_menuIndex -= 1;
                    }
                    else
                    {
                        s_menuIndex = 4;
                    }
                }

                if (InputController.instance.GetKeyDown(InputController.Jump) ||
                    InputController.instance.GetKeyDown(InputController.JumpByButton))
                {
                    // Jump confirms the highlighted item; for the dog items, s_dogIndex is written
                    // before PlayCore.CallDog is called.
                    switch (s_menuIndex)
                    {
                        case 0:
                            PlayCore.instance.ExitStageOnPauseMenu();
                            break;
                        case 1:
                            // Recovery needs at least one Zon and life below 28. It then passes 28
                            // to RecoverDamageByZon and spends one Zon; otherwise only the error
                            // sound plays.
                            if(GameDataCenter.Zon > 0 && m_player.life < 28)
                            {
                                // 使用Zon回復生命
                                m_player.RecoverDamageByZon(28);

                                // Zon總數量扣一
                                GameDataCenter.CutZon();
                            }
                            else
                            {
                                AudioManager.instance.PlaySound(SoundType.UI_Error);
                                break;
                            }
                            break;
                        case 2:
                            s_dogIndex = 0; // call Rush Jet
                            PlayCore.instance.ShowPauseMenu();
                            PlayCore.instance.CallDog();
                            break;
                        case 3:
                            s_dogIndex = 1; // call Rush Coil
                            PlayCore.instance.ShowPauseMenu();
                            PlayCore.instance.CallDog();
                            break;
                        case 4:
                            s_dogIndex = 2; // call Rush Marine
                            PlayCore.instance.ShowPauseMenu();
                            PlayCore.instance.CallDog();
                            break;
                    }
                }
            }
        }
        else
        {
            if (InputController.instance.isAxisLeftClick ||
                InputController.instance.isAxisRightClick ||
                InputController.instance.GetKeyDown(InputController.Left) ||
                InputController.instance.GetKeyDown(InputController.Right))
            {
                AudioManager.instance.PlaySound(SoundType.UI_Select);
                m_isRightSideMenu = !m_isRightSideMenu;
                // Entering the right column puts the cursor on a dog item chosen from the weapon
                // index in groups of three: weapons 0–2 give item 2, 3–5 give item 3 and 6–8 give
                // item 4. For example, weapon 7 lands on item 4.
                if(s_weaponIndex < 3)
                {
                    s_menuIndex = 2;
                }
                else if(s_weaponIndex < 6)
                {
                    s_menuIndex = 3;
                }
                else
                {
                    s_menuIndex = 4;
                }
            }
            else if (InputController.instance.isAxisDownClick ||
                     InputController.instance.GetKeyDown(InputController.Down))
            {
                AudioManager.instance.PlaySound(SoundType.UI_Select);
                // Steps forward, wrapping 8 to 0, then the loop below skips unowned slots.
                if (s_weaponIndex < 8)
                {
                    s_weaponIndex++;
                }
                else
                {
                    s_weaponIndex = 0;
                }

                // i moves in step with s_weaponIndex, so each pass tests the current candidate
                // slot; running past 8 wraps to 0, which is owned. With owned slots {0, 2, 5}:
                // from 2 the index goes 3, 4, 5 and stops; from 5 it goes 6, 7, 8, then wraps to
                // 0.
                for (int i = s_weaponIndex; i <= 8; i++)
                {
                    if (!hasWeapon[i])
                    {
                        s_weaponIndex += 1;
                        if (s_weaponIndex > 8)
                        {
                            s_weaponIndex = 0;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else if(InputController.instance.isAxisUpClick ||
                    InputController.instance.GetKeyDown(InputController.Up))
            {
                AudioManager.instance.PlaySound(SoundType.UI_Select);
                // Steps back, wrapping 0 to 8.
                if (s_weaponIndex > 0)
                {
                    s_weaponIndex--;
                }
                else
                {
                    s_weaponIndex = 8;
                }

                // Walks down over unowned slots and stops at slot 0 at the latest, since slot 0 is
                // owned. With owned slots {0, 2, 5}: from 0 the index wraps to 8, then walks 7, 6
                // to 5.
                for (int i = s_weaponIndex; i >=0; i--)
                {
                    if (!hasWeapon[i])
                    {
                        s_weaponIndex -= 1;
                        if(s_weaponIndex < 0)
                        {
                            s_weaponIndex = 8;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>以舊世代的方式切換武器。</summary>
    void SwitchWeaponByClassic()
    {
        // While Call is held, the dog selector takes Next/Prev, so weapon switching and the icon
        // countdown are skipped for this frame.
        if (InputController.instance.GetKey(InputController.Call) ||
            InputController.instance.GetKey(InputController.CallByButton))
        {
            return;
        }

        m_refPos = m_refPosition.position;

        if (InputController.instance.GetKeyDown(InputController.Next) ||
            InputController.instance.GetKeyDown(InputController.NextByButton))
        {
            // Same forward step and skip as the pause menu's Down. A switch also leaves dog
            // selection and restarts the icon countdown.
            if (s_weaponIndex < 8)
            {
                s_weaponIndex++;
            }
            else
            {
                s_weaponIndex = 0;
            }

            for (int i = s_weaponIndex; i <= 8; i++)
            {
                if (!hasWeapon[i])
                {
                    s_weaponIndex += 1;
                    if (s_weaponIndex > 8)
                    {
                        s_weaponIndex = 0;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            m_isOnSelectDog = false;
            m_isCountdownOfWeapon = true;
            m_selectWeaponTimer = 0;
        }
        else if (InputController.instance.GetKeyDown(InputController.Prev) ||
                 InputController.instance.GetKeyDown(InputController.PrevByButton))
        {
            // Same backward step and skip as the pause menu's Up.
            if (s_weaponIndex > 0)
            {
                s_weaponIndex--;
            }
            else
            {
                s_weaponIndex = 8;
            }

            for (int i = s_weaponIndex; i >= 0; i--)
            {
                if (!hasWeapon[i])
                {
                    s_weaponIndex -= 1;
                    if (s_weaponIndex < 0)
                    {
                        s_weaponIndex = 8;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            m_isOnSelectDog = false;
            m_isCountdownOfWeapon = true;
            m_selectWeaponTimer = 0;
        }

        // The classic icon stays visible until m_iconDisplayTime seconds pass (2 s by default) or
        // Shot is pressed, whichever comes first. Both paths reset the timer and end the
        // countdown.
        if (m_isCountdownOfWeapon)
        {
            if (m_selectWeaponTimer < m_iconDisplayTime)
            {
                m_selectWeaponTimer += GameDataCenter.deltaTime;
                m_classicSpriteRendererMain.gameObject.SetActive(true);

                // 發射時隱藏舊式的武器圖示
                if (InputController.instance.GetKeyDown(InputController.Shot) ||
                    InputController.instance.GetKeyDown(InputController.ShotByButton))
                {
                    m_selectWeaponTimer = 0;
                    m_isCountdownOfWeapon = false;
                    m_classicSpriteRendererMain.gameObject.SetActive(false);
                }
            }
            else
            {
                m_selectWeaponTimer = 0;
                m_isCountdownOfWeapon = false;

                m_classicSpriteRendererMain.gameObject.SetActive(false);
            }
        }

        // Runs after the index has settled, so the icon shows the owned weapon picked by the skip
        // loops, and the dog icon is hidden.
        if (InputController.instance.GetKeyDown(InputController.Prev) ||
            InputController.instance.GetKeyDown(InputController.PrevByButton) ||
            InputController.instance.GetKeyDown(InputController.Next) ||
            InputController.instance.GetKeyDown(InputController.NextByButton))
        {
            AudioManager.instance.PlaySound(SoundType.UI_Select);
            m_dogSpriteRendererMain.gameObject.SetActive(false);
            m_classicSpriteRendererMain.sprite = m_classicSprites[s_weaponIndex];

            if(m_isShowClassicSpriteSideBySide)
            {
                ShowClassicSpriteInOneRow();
            }
        }


    }

    /// <summary>以新世代的方式切換武器。</summary>
    void SwitchWeaponByNewAge()
    {
        if (m_refPosition.position.y > m_cameraTrans.position.y + 80)
        {
            m_refPos = new Vector2(m_refPosition.position.x, m_refPosition.position.y - 78);
        }
        else
        {
            m_refPos = m_refPosition.position;
        }

        m_horizontalInput = InputController.instance.GetAxis(InputController.HorizontalForWeaponSelect);
        m_verticalInput = InputController.instance.GetAxis(InputController.VerticalForWeaponSelect);
        if (m_horizontalInput != 0 || m_verticalInput != 0)
        {
            m_newAgeRenderer.SetActive(true);

            if (m_horizontalInput > 0 && m_verticalInput == 0)
            {
                s_weaponIndex = 5;
            }
            else if (m_horizontalInput > 0 && m_verticalInput > 0)
            {
                s_weaponIndex = 3;
            }
            else if (m_horizontalInput > 0 && m_verticalInput < 0)
            {
                s_weaponIndex = 8;
            }
            else if (m_horizontalInput == 0 && m_verticalInput < 0)
            {
                s_weaponIndex = 7;
            }
            else if (m_horizontalInput < 0 && m_verticalInput < 0)
            {
                s_weaponIndex = 6;
            }
            else if (m_horizontalInput < 0 && m_verticalInput == 0)
            {
                s_weaponIndex = 4;
            }
            else if (m_horizontalInput < 0 && m_verticalInput > 0)
            {
                s_weaponIndex = 1;
            }
            else if (m_horizontalInput == 0 && m_verticalInput > 0)
            {
                s_weaponIndex = 2;
            }

            if (!hasWeapon[s_weaponIndex])
            {
                m_selectFrameSpriteRenderer.color = Color.red;
            }
            else
            {
                m_selectFrameSpriteRenderer.color = Color.green;
            }
        }
        else
        {
            if (!hasWeapon[s_weaponIndex])
            {
                s_weaponIndex = 0;
            }
            m_newAgeRenderer.SetActive(false);
        }

        m_selectFrameSpriteRenderer.transform.position = weaponIconPos[s_weaponIndex];
    }

    void ShowClassicSpriteInOneRow()
    {
        // Finds the nearest owned neighbours for the side renderers. The left one walks down from
        // index - 1 (8 after 0) and, if nothing is found, back up. The right one walks up from
        // index + 1 (0 after 8), is clamped from past 8 to 0 and, if nothing is found, walks down.
        // When a walk reaches the current weapon it stops moving.
        int leftIndex = s_weaponIndex - 1;
        if (leftIndex < 0)
        {
            leftIndex = 8;
        }
        bool findIndex = false;

        for (int i = leftIndex; i >= 0; i--)
        {
            if (leftIndex != s_weaponIndex)
            {
                if (!hasWeapon[i])
                {
                    leftIndex -= 1;
                }
                else
                {
                    findIndex = true;
                    break;
                }
            }
        }

        if (!findIndex)
        {
            for (int i = leftIndex; i <= 8; i++)
            {
                if (leftIndex != s_weaponIndex)
                {
                    if (!hasWeapon[i])
                    {
                        leftIndex += 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // With owned slots {0, 2, 5} and weapon 5: left walks 4, 3 to 2. Right walks 6, 7, 8 to 9,
        // is clamped to 0, and the downward walk stops on owned slot 0, so the row reads 2, 5, 0.
        int rightIndex = s_weaponIndex + 1;
        if (rightIndex > 8)
        {
            rightIndex = 0;
        }
        findIndex = false;

        for (int i = rightIndex; i <= 8; i++)
        {
            if (rightIndex != s_weaponIndex)
            {
                if (!hasWeapon[i])
                {
                    rightIndex++;
                }
                else
                {
                    findIndex = true;
                    break;
                }
            }
        }

        if (rightIndex > 8)
        {
            rightIndex = 0;
        }

        if (!findIndex)
        {
            for (int i = rightIndex; i >= 0; i--)
            {
                if (rightIndex != s_weaponIndex)
                {
                    if (!hasWeapon[i])
                    {
                        rightIndex -= 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // With only slot 0 owned and selected, both walks end on 0 itself, so both sides show slot
        // 0's unused sprite.
        m_classicSpriteRendererLeft.sprite = m_classicsUnuseSprites[leftIndex];
        m_classicSpriteRendererRight.sprite = m_classicsUnuseSprites[rightIndex];
    }

    /// <summary>切換獵犬類型的獵犬。</summary>
    void SwitchDog()
    {
        // Follows the reference point every frame while the selector is open.
        m_refPos = m_refPosition.position;

        if (InputController.instance.GetKey(InputController.Call) ||
            InputController.instance.GetKey(InputController.CallByButton))
        {
            if (m_startSwitchDogTimer < 0.5f)
            {
                m_startSwitchDogTimer += GameDataCenter.deltaTime;
            }

            // Next/Prev cycle the dog index 0–2 with wrap, but only while Call is held.
            if (InputController.instance.GetKeyDown(InputController.Next) ||
                InputController.instance.GetKeyDown(InputController.NextByButton))
            {
                AudioManager.instance.PlaySound(SoundType.UI_Select);
                if (s_dogIndex < 2)
                {
                    s_dogIndex++;
                }
                else
                {
                    s_dogIndex = 0;
                }
            }
            else if (InputController.instance.GetKeyDown(InputController.Prev) ||
                     InputController.instance.GetKeyDown(InputController.PrevByButton))
            {
                AudioManager.instance.PlaySound(SoundType.UI_Select);
                if (s_dogIndex > 0)
                {
                    s_dogIndex--;
                }
                else
                {
                    s_dogIndex = 2;
                }
            }
        }

        // Releasing Call starts the closing countdown of half of m_iconDisplayTime, which is 1 s
        // with the default 2 s. Pressing Call again cancels it through OnUpdate.
        if (InputController.instance.GetKeyUp(InputController.Call) ||
            InputController.instance.GetKeyUp(InputController.CallByButton))
        {
            m_isCountdownOfDog = true;
            m_selectDogTimer = 0;
        }

        if (m_isCountdownOfDog)
        {
            if (m_selectDogTimer < m_iconDisplayTime * 0.5f)
            {
                m_selectDogTimer += GameDataCenter.deltaTime;

            }
            else
            {
                // When the countdown ends the selector closes, and OnUpdate stops calling
                // SwitchDog until Call is pressed again.
                m_selectDogTimer = 0;
                m_isCountdownOfDog = false;
                m_isOnSelectDog = false;

                m_dogSpriteRendererMain.gameObject.SetActive(false);
            }
        }

        // Runs every frame the selector is open, so the row reflects index changes made above.
        ShowDogSpriteInOneRow();
    }

    void ShowDogSpriteInOneRow()
    {
        // Main shows the selected dog; left shows the previous index and right the next, both
        // wrapping, which matches Prev and Next. For dog 0 the row reads 2, 0, 1.
        switch (s_dogIndex)
        {
            case 0:
                m_dogSpriteRendererLeft.sprite = m_dogUnuseSpriteList[2];
                m_dogSpriteRendererMain.sprite = m_dogSpriteList[0];
                m_dogSpriteRendererRight.sprite = m_dogUnuseSpriteList[1];
                break;
            case 1:
                m_dogSpriteRendererLeft.sprite = m_dogUnuseSpriteList[0];
                m_dogSpriteRendererMain.sprite = m_dogSpriteList[1];
                m_dogSpriteRendererRight.sprite = m_dogUnuseSpriteList[2];
                break;
            case 2:
                m_dogSpriteRendererLeft.sprite = m_dogUnuseSpriteList[1];
                m_dogSpriteRendererMain.sprite = m_dogSpriteList[2];
                m_dogSpriteRendererRight.sprite = m_dogUnuseSpriteList[0];
                break;
        }
    }

    /// <summary>[外部函式] 初始化。</summary>
    public void Initialize()
    {
        m_player = PlayDataCenter.instance.player;
        // Falls back to a lookup by hierarchy path when the inspector reference is empty.
        if(m_refPosition == null)
        {
            m_refPosition = GameObject.Find("Player/ReferPoints/WeaponIconPosition").transform;
        }
        m_refPos = m_refPosition.position;
        m_cameraTrans = Camera.main.transform;
        m_selectWeaponTimer = 0;

        // Selection restarts on slot 0, and the pause menu restarts on the weapon column.
        ResetWeaponIndex();

        m_isCountdownOfWeapon = false;
        m_isRightSideMenu = false;

        if (m_newAgeRenderer != null && m_classicSpriteRendererMain.gameObject != null)
        {
            m_newAgeRenderer.SetActive(false);
            m_classicSpriteRendererMain.gameObject.SetActive(false);
        }
        
        hasWeapon[0] = true; // 標準步槍是永久存在的武器
        // Slots 1–8 copy GameDataCenter.isWeaponGet. This static array is shared and is also read
        // by UIPlayStatus through weaponIndex.
        for(int i = 1; i < 9; i++)
        {
            hasWeapon[i] = GameDataCenter.isWeaponGet[i];
        }

        // Only icons 1–8 are toggled by ownership; icon 0 keeps its inspector state.
        for (int i = 1; i <= 8; i++)
        {
            m_newAgeIcon[i].enabled = hasWeapon[i];
        }        
    }

    /// <summary>[外部函式] 重設武器索引。</summary>
    public void ResetWeaponIndex()
    {
        // Writes the raw static index without consulting hasWeapon.
        s_weaponIndex = 0;
    }
}
