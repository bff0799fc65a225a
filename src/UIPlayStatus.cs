/*
 * Drives the in-play status HUD: the life, weapon-energy and boss-life gauges, the extra-life
 * counter, a blinking READY label and a checkpoint icon. The owner is expected to call Initialize
 * first, which caches the player and hides the status objects, then OnStart, then OnUpdate every
 * frame. OnUpdate dereferences the cached player, so it cannot run before Initialize. Each gauge
 * is drawn by setting the y-scale of a mask object, and the weapon gauge's icon and visibility
 * follow the static UIWeaponSwitcher.weaponIndex. The READY blink and the checkpoint flash advance
 * separately, through UpdateOnReadyLabel and a coroutine.
 */
using UnityEngine;

public class UIPlayStatus : MonoBehaviour
{
    [SerializeField, Header("Status Object"), Tooltip("生命能量的物件")]
    private GameObject m_lifeObject;
    [SerializeField, Tooltip("武器能量的物件")]
    private GameObject m_weaponObject;
    [SerializeField, Tooltip("頭目能量的物件")]
    private GameObject m_bossObject;
    [SerializeField, Header("Mask"), Tooltip("生命能量的遮照")]
    private GameObject m_lifeValueMask;
    [SerializeField, Tooltip("武器能量的遮照")]
    private GameObject m_weaponValueMask;
    [SerializeField, Tooltip("頭目生命的遮照")]
    private GameObject m_bossValueMask;
    [SerializeField, Header("Energy Sprite")]
    private UI2DSprite m_energyRenderer;
    [SerializeField]
    private Sprite m_standSprite;
    [SerializeField]
    private Sprite m_iceSprite;
    [SerializeField]
    private Sprite m_sulfateSprite;
    [SerializeField]
    private Sprite m_flameSprite;
    [SerializeField]
    private Sprite m_stormSprite;
    [SerializeField]
    private Sprite m_thunderSprite;
    [SerializeField]
    private Sprite m_rockSprite;
    [SerializeField]
    private Sprite m_soundwaveSprite;
    [SerializeField]
    private Sprite m_laserSprite;
    [SerializeField, Header("1UP")]
    private UILabel m_1upLabel;
    [SerializeField, Header("Standby Object")]
    private UILabel m_readyLabel;
    [SerializeField,Header("Checkpoint Object")]
    private GameObject m_checkpointGameObject;

    /// <summary>
    /// Last seen GameDataCenter.Life and weapon index; OnUpdate compares against these so the label
    /// text and the gauge sprite are rewritten only when the value changes.
    /// </summary>
    private int m_lastLifeNum = 0;
    private int m_lastWeaponIndex = 0;
    private float m_readyTimer = 0;
    /// <summary>
    /// Mask y-scales computed each frame; the weapon and boss values already hold 1 minus the
    /// scaled amount, while the life value holds the scaled amount itself and is subtracted from 1
    /// when applied.
    /// </summary>
    private float m_curLife = 0;
    private float m_curAmount = 0;
    private float m_curBossLife = 0;
    private PlayerMainController m_player;

    [HideInInspector]
    public int playerLife = 0;
    [HideInInspector]
    public int weaponAmount = 0;
    /// <summary>
    /// Set from outside and read by every OnUpdate on the same scale as player life; 0 leaves the
    /// boss mask at full height 1.
    /// </summary>
    [HideInInspector]
    public int bossLife = 0;

    public void OnUpdate()
    {
        // Index 0 hides the weapon gauge entirely; any other owned weapon shows it with that
        // weapon's sprite.
        if (m_lastWeaponIndex != UIWeaponSwitcher.weaponIndex)
        {
            m_lastWeaponIndex = UIWeaponSwitcher.weaponIndex;
            WhichSpriteByWeaponIndex(UIWeaponSwitcher.weaponIndex);

            // 使用除了標準步槍以外
            m_weaponObject.SetActive(UIWeaponSwitcher.weaponIndex != 0);
        }

        // 更新生命能量值量
        m_curLife = (m_player.life * 0.035714284f);
        // Multiplying by 0.035714284 (about 1/28) maps 28 to 1, and the mask uses 1 minus that:
        // life 28 gives a mask height of 0, and life 7 gives 1 - 0.25 = 0.75.
        m_lifeValueMask.transform.localScale = new Vector2(m_lifeValueMask.transform.localScale.x, 1 - m_curLife);

        // 更新武器能量值量
        m_curAmount = 1 - (m_player.currentWeaponAmount * 0.035714284f);
        // Same scaling for weapon energy: an amount of 14 gives 1 - 0.5 = 0.5.
        m_weaponValueMask.transform.localScale = new Vector2(m_weaponValueMask.transform.localScale.x, m_curAmount);

        // 更新頭目生命值量
        m_curBossLife = 1 - (bossLife * 0.035714284f);
        m_bossValueMask.transform.localScale = new Vector2(m_bossValueMask.transform.localScale.x, m_curBossLife);

        if (m_lastLifeNum != GameDataCenter.Life)
        {
            // The clamp keeps the label to one digit: Life 1 or 0 shows 0, Life 4 shows 3, and
            // Life 15 shows 9.
            m_lastLifeNum = GameDataCenter.Life;

            // 啟動時獲得的Life要扣掉1
            // 因為啟動時掉出來的Life圖示不能算在Life的剩餘數量中
            // 剩餘的數量為 -1
            m_1upLabel.text = Mathf.Clamp(GameDataCenter.Life - 1, 0, 9).ToString();
        }
    }

    /// <summary>
    /// 透過武器ID來指派武器UI的圖示
    /// </summary>
    /// <param name="widx">武器ID</param>
    private void WhichSpriteByWeaponIndex(int widx)
    {
        // Indices outside 0–8 match no case and leave the current sprite in place.
        switch (widx)
        {
            /// 標準步槍
            case 0:
                m_energyRenderer.sprite2D = m_standSprite;
                break;
            /// 冷素超電
            case 1:
                m_energyRenderer.sprite2D = m_iceSprite;
                break;
            /// 硫酸火砲
            case 2:
                m_energyRenderer.sprite2D = m_sulfateSprite;
                break;
            /// 烈焰脈衝
            case 3:
                m_energyRenderer.sprite2D = m_flameSprite;
                break;
            /// 電能風暴
            case 4:
                m_energyRenderer.sprite2D = m_stormSprite;
                break;
            /// 電能感應
            case 5:
                m_energyRenderer.sprite2D = m_thunderSprite;
                break;
            /// 碎石轉輪
            case 6:
                m_energyRenderer.sprite2D = m_rockSprite;
                break;
            /// 音波武器
            case 7:
                m_energyRenderer.sprite2D = m_soundwaveSprite;
                break;
            /// 雷雕光束
            case 8:
                m_energyRenderer.sprite2D = m_laserSprite;
                break;
        }
    }

    /// <summary>
    /// [外部函式] 顯示（或隱藏）頭目狀態的UI
    /// </summary>
    /// <param name="isShow">開關</param>
    public void ShowBossStatus(bool isShow)
    {
        m_bossObject.SetActive(isShow);
    }

    /// <summary>
    /// [外部函式] 顯示（或隱藏）玩家狀態的UI
    /// </summary>
    /// <param name="isShow">開關</param>
    public void ShowPlayerStatus(bool isShow)
    {
        // The weapon gauge does not follow isShow; like OnUpdate, it is shown for any weapon other
        // than index 0.
        m_1upLabel.gameObject.SetActive(isShow);
        m_lifeObject.SetActive(isShow);
        m_weaponObject.SetActive(UIWeaponSwitcher.weaponIndex != 0);
    }

    /// <summary>
    /// [外部函式] 更新UI - 「READY」文字的閃爍顯示和隱藏
    /// </summary>
    public void UpdateOnReadyLabel()
    {
        // Meant to be called once per frame: time accumulates until it reaches 0.1 s, then the
        // label flips and the timer restarts from 0. The flip frame adds no time, so each toggle
        // takes about 0.1 s plus one frame.
        if (m_readyTimer < 0.1f)
        {
            m_readyTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_readyTimer = 0;
            m_readyLabel.enabled = !m_readyLabel.enabled;
        }
    }

    /// <summary>
    /// [外部函式] 透過外部呼叫來顯示（或隱藏）「READY」
    /// </summary>
    /// <param name="show">顯示開關</param>
    public void ShowReadyLabel(bool show)
    {
        m_readyLabel.enabled = show;
    }

    /// <summary>
    /// [外部函式] 啟動遊戲時的狀態
    /// </summary>
    public void OnStart()
    {
        m_readyLabel.enabled = false;
        // Seeding the cached count means OnUpdate rewrites the 1UP label only after Life changes
        // from this value.
        m_lastLifeNum = GameDataCenter.Life;
        // A y-scale of 0 on both masks shows the life and weapon gauges as full; the boss mask is
        // left as it is.
        m_lifeValueMask.transform.localScale = new Vector2(m_lifeValueMask.transform.localScale.x, 0);
        m_weaponValueMask.transform.localScale = new Vector2(m_weaponValueMask.transform.localScale.x, 0);
    }

    /// <summary>
    /// [外部函式] 初始化
    /// </summary>
    public void Initialize()
    {
        m_checkpointGameObject.SetActive(false);
        ShowBossStatus(false);
        ShowPlayerStatus(false);
        m_energyRenderer.sprite2D = m_standSprite; // 顯示圖片為標準步槍的圖示
        // Cached here and dereferenced on every OnUpdate, so Initialize must run first.
        m_player = PlayDataCenter.instance.player;
    }

    /// <summary>
    /// [外部函式] 顯示（或隱藏）存檔圖示
    /// </summary>
    /// <param name="show">開關</param>
    public void ShowCheckpointSprite(bool show)
    {
        m_checkpointGameObject.SetActive(show);
    }

    /// <summary>
    /// [外部函式] 啟動存檔圖示特效
    /// </summary>
    public void StartShowCheckpointEffect()
    {
        // Each call starts its own coroutine on this MonoBehaviour; a second call while a flash is
        // running interleaves both sequences.
        StartCoroutine(CheckpointSpriteEffectCoroutine());
    }

    /// <summary>
    /// [內部] 存檔的圖示協同程序
    /// </summary>
    /// <returns>IEnumerator</returns>
    private System.Collections.IEnumerator CheckpointSpriteEffectCoroutine()
    {
        // Alternates the icon off and on in 0.1 s steps and plays the checkpoint sound on the
        // third step. It then holds the icon visible for 1 s, blinks once more and ends hidden.
        // The whole sequence takes 2.1 s: eleven 0.1 s waits plus one 1 s wait.
        m_checkpointGameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        AudioManager.instance.PlaySound(SoundType.UI_Checkpoint);
        m_checkpointGameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(true);
        yield return new WaitForSeconds(1);

        m_checkpointGameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        m_checkpointGameObject.SetActive(false);
    }
}
