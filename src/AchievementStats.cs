/*
 * Holds achievement progress as plain public fields: mostly bool flags, two int counters and three
 * bool arrays. Unity can serialize it inside a component or asset and show it in the inspector,
 * grouped by the Header labels. The struct holds no logic, so nothing here keeps an aggregate flag
 * in step with its per-item flags, or a counter in step with its threshold flags. A default value
 * has every flag false, both counters at zero and all three arrays null.
 */
using UnityEngine;

/// <summary>
/// Without this attribute Unity would not serialize the struct as a field of another object, so its
/// values would neither show in the inspector nor be saved with that object.
/// </summary>
[System.Serializable]
public struct AchievementStats
{
    /// <summary>
    /// Header only draws a label above the next field in the inspector and changes nothing at run
    /// time.
    /// </summary>
    [Header("is unlock all achievement")]
    public bool isAllAchievementUnlocked;

    [Header("Defeat each boss")]
    public bool isDefeatAsh;
    public bool isDefeatDagula;
    public bool isDefeatGanvan;
    public bool isDefeatPali;
    public bool isDefeatMikado;
    public bool isDefeatDuma;
    public bool isDefeatTalaluki;
    public bool isDefeatLoton;
    public bool isDefeatWasan;
    public bool isDefeatRikulau;
    public bool isDefeatBabusa;

    [Header("Beat the game")]
    public bool isBeatTheGame;

    [Header("Beat the game without using zon")]
    public bool isBeatTheGameWithoutUsingZon;
    /// <summary>
    /// The three arrays start null in a default value and must be allocated before indexing. Arrays
    /// are reference types, so copying the struct copies only the reference: setting element 0
    /// through one copy also changes it in the other, while a bool such as isBeatTheGame stays
    /// separate in each copy.
    /// </summary>
    public bool[] isBeatTheGameWithoutUsingZonSlotList;

    [Header("Beat the game without dying")]
    public bool isBeatTheGameWithoutDying;
    public bool[] isBeatTheGameWithoutDyingSlotList;

    [Header("Beat the game without getting damage")]
    public bool isBeatTheGameWithoutDyingAndUsingZon;
    public bool[] isBeatTheGameWithoutDyingAndUsingZonSlotList;

    [Header("Defeat Boss without getting damaged")]
    public bool isDefeatBossWithoutGettingDamaged;

    [Header("Defeat 8 Boss without getting damaged")]
    public bool isDefeat8BossWithoutGettingDamaged;
    public bool isDefeatBossAshWithoutGettingDamaged;
    public bool isDefeatBossDagulaWithoutGettingDamaged;
    public bool isDefeatBossGanvanWithoutGettingDamaged;
    public bool isDefeatBossPaliWithoutGettingDamaged;
    public bool isDefeatBossMikadoWithoutGettingDamaged;
    public bool isDefeatBossDumaWithoutGettingDamaged;
    public bool isDefeatBossTalalukiWithoutGettingDamaged;
    public bool isDefeatBossLotonWithoutGettingDamaged;

    [Header("Defeat the 8 Bosses with the stream force")]
    public bool isDefeat8BossByStreamForce;
    public bool isDefeatBossAshByStreamForce;
    public bool isDefeatBossDagulaByStreamForce;
    public bool isDefeatBossGanvanByStreamForce;
    public bool isDefeatBossPaliByStreamForce;
    public bool isDefeatBossMikadoByStreamForce;
    public bool isDefeatBossDumaByStreamForce;
    public bool isDefeatBossTalalukiByStreamForce;
    public bool isDefeatBossLotonByStreamForce;

    [Header("Arrival boss room")]
    public bool isArrivalBossRoomWithoutUseSlide;
    public bool isArrivalBossRoomWithoutAttackAnyEnemy;
    public bool isArrivalBossRoomWithoutTakingAnyItemFromEnemyDropped;

    [Header("Defeat the 8 boss with using weakness force of them")]
    public bool isDefeat8BossByWeaknessForceOfThem;
    public bool isDefeatBossAshByWeaknessForce;
    public bool isDefeatBossDagulaByWeaknessForce;
    public bool isDefeatBossGanvanByWeaknessForce;
    public bool isDefeatBossPaliByWeaknessForce;
    public bool isDefeatBossMikadoByWeaknessForce;
    public bool isDefeatBossDumaByWeaknessForce;
    public bool isDefeatBossTalalukiByWeaknessForce;
    public bool isDefeatBossLotonByWeaknessForce;

    [Header("Defeat all type of enemy")]
    public bool isDefeatAllTypeOfEnemy;
    public bool isDefeatEnemyAnteater;
    public bool isDefeatEnemyBabyBee;
    public bool isDefeatEnemyBabyDragonfly;
    public bool isDefeatEnemyBat;
    public bool isDefeatEnemyBee;
    public bool isDefeatEnemyBird;
    public bool isDefeatEnemyBone;
    public bool isDefeatEnemyCactus;
    public bool isDefeatEnemyCrab;
    public bool isDefeatEnemyDandelion;
    public bool isDefeatEnemyDragonfly;
    public bool isDefeatEnemyDuckbill;
    public bool isDefeatEnemyEgg;
    public bool isDefeatEnemyFerret;
    public bool isDefeatEnemyFlower;
    public bool isDefeatEnemyFly;
    public bool isDefeatEnemyFrog;
    public bool isDefeatEnemyHermit;
    public bool isDefeatEnemyHippocampus;
    public bool isDefeatEnemyHornet;
    public bool isDefeatEnemyHornetBaby;
    public bool isDefeatEnemyJelly;
    public bool isDefeatEnemyLadder;
    public bool isDefeatEnemyLavaroom;
    public bool isDefeatEnemyMantis;
    public bool isDefeatEnemyMole;
    public bool isDefeatEnemyMosquito;
    public bool isDefeatEnemyMoth;
    public bool isDefeatEnemyMudskipper;
    public bool isDefeatEnemyMushroom;
    public bool isDefeatEnemyMussel;
    public bool isDefeatEnemyNest;
    public bool isDefeatEnemyOstrich;
    public bool isDefeatEnemyPuffer;
    public bool isDefeatEnemyRabbit;
    public bool isDefeatEnemyRushroom;
    public bool isDefeatEnemySand;
    public bool isDefeatEnemyScopion;
    public bool isDefeatEnemyShark;
    public bool isDefeatEnemySilkworm;
    public bool isDefeatEnemySnail;
    public bool isDefeatEnemySnake;
    public bool isDefeatEnemySnowfly;
    public bool isDefeatEnemySpider;
    public bool isDefeatEnemySquirrel;
    public bool isDefeatEnemyTadpole;
    public bool isDefeatEnemyTurtle;
    public bool isDefeatEnemyWalkFlower;
    public bool isDefeatEnemyWasp;
    public bool isDefeatEnemyWorm;

    [Header("Find out all treasure dog hidde")]
    public bool isFindOutAllTreasureDogHideden;
    public bool isFindOutTreasureGamePad;
    public bool isFindOutTreasureBone;
    public bool isFindOutTreasureGoldBone;
    public bool isFindOutTreasurePants;

    [Header("Find out all histroy slate")]
    public bool isFindOutAllSlate;
    public bool isTake9Zons;

    [Header("Special")]
    public bool isStayInTheAir10Seconds;
    public bool isDefeatFiveEnemiesByOneShotUnderwater;

    [Header("Kill target amount of Enemies")]
    public int enemyKills;
    public bool isKill100Enemies;
    public bool isKill500Enemies;
    public bool isKill1000Enemies;

    [Header("Did 101 times")]
    public int deaths;
    /// <summary>
    /// Same split as the kill counter: deaths counts, and this flag is stored separately for the
    /// 101 mark.
    /// </summary>
    public bool isDeath101Times;

    [Header("Hidden Achievements")]
    public bool isDieWithBoss;
    public bool isDefeatedBossAtLastLifePlayerRemaining;
    public bool isHadDefeatedAtLastLifeBossRemaining;
    public bool isDefeatOneBossWithUseAllForce;
    public bool isDefeatBossByOneShot;
    public bool isUse9ZonsAtTheSameStage;
    public bool isDieOfSuffocationUnderwater;
    public bool isEnterBossRoomByWalkBackwards;
    public bool isDefeatShadow;
    public bool isNoPickUpZonFromEmaThrowed;
    public bool isStepOnShit;
    public bool isSeeTheFinalEnding;
    public bool isBurnOffEmaClothes;
    public bool isFindOutBriefsOfCreator;
}
