/*
 * Animates the player's charge glow by stepping a color-key row index on the renderer's material
 * through a MaterialPropertyBlock, and swaps the color texture when the selected weapon changes.
 * OnUpdate reads the weapon's charge state, moves the index on its own timer, stages the values in
 * the block, then pushes the block to the renderer. Reset and SetColorKeyTexture only stage
 * values, which reach the renderer at the next OnUpdate.
 */
using UnityEngine;

public class PlayerColorController : MonoBehaviour
{
    [Header("Basic Attribute")]
    [SerializeField] private Renderer m_render;
    [SerializeField] private Material m_colorMaterial;

    private int m_colorKeyIndex;
    private int m_lastWeaponIndex;

    private float m_adderTimer;

    private int m_propertyID_ColorKeyY;
    private int m_propertyID_ColorTexture;

    private MaterialPropertyBlock m_materialPropertyBlock;

    [SerializeField]
    private float m_chargingRate = 0.125f;

    [SerializeField]
    private float m_chargedRate = 0.0625f;

    [SerializeField]
    [Header("Color Key Set Reference")]
    private Texture[] m_colorKeyTextureList = new Texture[9];

    private void Awake()
    {
        // The property IDs and the block are created once here; OnUpdate and Reset depend on them
        // existing.
        m_propertyID_ColorKeyY = Shader.PropertyToID("_KeyY");
        m_propertyID_ColorTexture = Shader.PropertyToID("_Colors");
        m_materialPropertyBlock = new MaterialPropertyBlock();
    }

    public void OnUpdate()
    {
        // One timer serves both charge states and is not cleared when Charging turns into Charged,
        // so the first Charged step can come early.
        switch (PlayerWeaponController.chargeState)
        {
            case WeaponChargeState.Charging:
                if (m_adderTimer < m_chargingRate)
                {
                    m_adderTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_adderTimer = 0f;
                    ChargingAdder();
                }
                break;
            case WeaponChargeState.Charged:
                if (m_adderTimer < m_chargedRate)
                {
                    m_adderTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_adderTimer = 0f;
                    ChargedAdder();
                }
                break;
            default:
                // Any other state drops the glow back to row 0.
                m_adderTimer = 0f;
                m_colorKeyIndex = 0;
                break;
        }

        m_materialPropertyBlock.SetFloat(m_propertyID_ColorKeyY, m_colorKeyIndex);

        // The texture is staged only when the weapon index changes; m_lastWeaponIndex starts at 0,
        // so weapon 0 keeps whatever texture was staged before.
        if (m_lastWeaponIndex != UIWeaponSwitcher.weaponIndex)
        {
            m_lastWeaponIndex = UIWeaponSwitcher.weaponIndex;
            SetColorKeyTexture(UIWeaponSwitcher.weaponIndex);
        }

        m_render.SetPropertyBlock(m_materialPropertyBlock);
    }

    /// <summary>
    /// Counts 0, 1, 2, 3, then bounces 2, 3, 2, 3 while charging continues.
    /// </summary>
    private void ChargingAdder()
    {
        if (m_colorKeyIndex < 3)
            ++m_colorKeyIndex;
        else
            m_colorKeyIndex = 2;
    }

    /// <summary>
    /// Climbs from the charging range to 6, then cycles 4, 5, 6.
    /// </summary>
    private void ChargedAdder()
    {
        if (m_colorKeyIndex < 6)
            ++m_colorKeyIndex;
        else
            m_colorKeyIndex = 4;
    }

    /// <summary>
    /// index must be a valid slot in m_colorKeyTextureList.
    /// </summary>
    public void SetColorKeyTexture(int index)
    {
        m_materialPropertyBlock.SetTexture(m_propertyID_ColorTexture, m_colorKeyTextureList[index]);
    }

    /// <summary>
    /// Sets the index to 0 and stages texture 0 with _KeyY at 1; the next OnUpdate writes the index
    /// over _KeyY.
    /// </summary>
    public void Reset()
    {
        m_colorKeyIndex = 0;
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorKeyY, 1.0f);
        m_materialPropertyBlock.SetTexture(m_propertyID_ColorTexture, m_colorKeyTextureList[0]);
    }
}
