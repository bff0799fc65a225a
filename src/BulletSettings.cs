using UnityEngine;

/// <summary>
/// Energy costs of the nine forces, loaded from Resources/Datas/BulletSettings. WeaponDataCenter
/// reads it only while GameDataCenter.isUseBulletSettings is set.
/// </summary>
public class BulletSettings : ScriptableObject
{
    /// <summary>
    /// The energy one shot of a force takes, charged or not.
    /// </summary>
    [System.Serializable]
    public class Expend
    {
        public int chargedExpend;
        public int unchargeExpend;
    }

    public Expend stand;
    public Expend ice;
    public Expend acid;
    public Expend flame;
    public Expend storm;
    public Expend thunder;
    public Expend earth;
    public Expend soundwave;
    public Expend light;
}
