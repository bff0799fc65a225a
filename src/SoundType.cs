/// <summary>
/// Unnumbered entries take the previous value plus one, so each explicit value pins the block that
/// follows it.
/// </summary>
public enum SoundType
{
	None,
	UI_Select,
	UI_Confirm,
	UI_Cancel,
	UI_Error,
	UI_ConfirmPower,
	UI_Pause,
	UI_Recover,
	UI_Zon,
	CANO_Intro,
	CANO_Landing,
	CANO_Hurt,
	CANO_Die,
	CANO_WaterHurt,
	CANO_WaterBubble,
	CANO_Charging,
	CANO_Charged,
	CANO_HitStand,
	CANO_HitHard,
	SCENE_Splash,
	SCENE_Gate,
	UI_Checkpoint,
	FX_Jump,
	BOSS_Die,
	/// <summary>
	/// 24 is also its implicit value. Adding an entry above would push BOSS_Die to 24 too, and the
	/// duplicate value would not be reported.
	/// </summary>
	FX_Appearing = 24,
	ENEMY_ThrowBullet,
	BOSS_VariBabusaPillar,
	BOSS_VariBabusaChargeCrash,
	BOSS_DulaThornHitGround,
	BOSS_DulaShotThornBullet,
	BOSS_DulaShotForceBullet,
	BOSS_ChargingOfShadow,
	BOSS_ChargedOfShadow,
	/// <summary>
	/// 33 is unused here.
	/// </summary>
	BOSS_DumaRotate = 34,
	BOSS_MikadoSkill,
	BOSS_TalalukiDash,
	BOSS_WasaBubble,
	BOSS_WasaHitGround,
	BOSS_RikulaIntroEarthquake,
	BOSS_RikulaEyeFlash,
	BOSS_BabusaShot,
	BOSS_BabusaBulletHitGround,
	CUTSCENE_IslandFall,
	BOSS_MikadoCharge,
	BOSS_GanvanYell,
	BOSS_GanvanCharge,
	CANO_FlameRainShort = 47,
	/// <summary>
	/// 48 to 60 are unused. 81, 87 and 90 to 96 are skipped further on.
	/// </summary>
	CANO_ShotStandBullet = 61,
	CANO_ShotIceBullet,
	CANO_ShotIceBulletFreeze,
	FX_IceBroken,
	CANO_ShotAcidBullet,
	CANO_ShotAcidBulletExplosion,
	CANO_ShotAcidRain,
	CANO_AcidBulletHit,
	CANO_ShotFlameBullet,
	CANO_ShotFlameBulletRainRaise,
	CANO_ShotStormBullet,
	CANO_TornadoRising,
	CANO_ShotStormTornado,
	CANO_ShotThunderBullet,
	CANO_ShotBubbleRise,
	CANO_ShotThunderRope,
	CANO_ShotEarthBullet,
	CANO_EarthBulletStick,
	CANO_EarthBulletGravity,
	CANO_ShotSoundwaveBullet,
	CANO_SoundwaveFieldSpawn = 82,
	CANO_SoundwaveFieldRebound,
	CANO_SoundwaveFieldDisapper,
	CANO_ShotLightBullet,
	CANO_ShotLightFigure,
	FX_IceBrokenBigger = 88,
	CANO_BulletFlameRain,
	FX_Explosion = 97,
	FX_Destroy,
	FX_Earthquake,
	/// <summary>
	/// These implicit values make FX_100 through FX_107 equal to 100 through 107, matching their
	/// names.
	/// </summary>
	FX_100,
	FX_101,
	FX_102,
	FX_103,
	FX_104,
	FX_105,
	FX_106,
	FX_107
}
