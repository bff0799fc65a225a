/*
 * Gathers the achievement API names used with Steamworks as string constants, each value spelled
 * the same as its constant name. Steam identifies an achievement by this exact string, so a value
 * must match the name set up for the app character for character, case included. Because they are
 * const, their values are compiled into every place that uses them, so changing one needs those
 * callers rebuilt. The struct has no instance members and serves only as a holder for these names.
 */
using UnityEngine;
using Steamworks;

public struct SteamAchievementAPI
{
    #region Achievement names

    /// <summary>
    /// The eleven single-boss names come in the same order as the eleven isDefeat boss flags in
    /// AchievementStats.
    /// </summary>
    public const string ACH_DEFEAT_ASH = "ACH_DEFEAT_ASH";
    public const string ACH_DEFEAT_DAGULA = "ACH_DEFEAT_DAGULA";
    public const string ACH_DEFEAT_GANVAN = "ACH_DEFEAT_GANVAN";
    public const string ACH_DEFEAT_PALI = "ACH_DEFEAT_PALI";
    public const string ACH_DEFEAT_MIKADO = "ACH_DEFEAT_MIKADO";
    public const string ACH_DEFEAT_DUMA = "ACH_DEFEAT_DUMA";
    public const string ACH_DEFEAT_TALALUKI = "ACH_DEFEAT_TALALUKI";
    public const string ACH_DEFEAT_LOTON = "ACH_DEFEAT_LOTON";
    public const string ACH_DEFEAT_WASAN = "ACH_DEFEAT_WASAN";
    public const string ACH_DEFEAT_RIKULAU = "ACH_DEFEAT_RIKULAU";
    public const string ACH_DEFEAT_BABUSA = "ACH_DEFEAT_BABUSA";
    public const string ACH_BEAT_THE_GAME = "ACH_BEAT_THE_GAME";
    public const string ACH_BEAT_THE_GAME_WITHOUT_USING_ZON = "ACH_BEAT_THE_GAME_WITHOUT_USING_ZON";
    public const string ACH_BEAT_THE_GAME_WITHOUT_DYING = "ACH_BEAT_THE_GAME_WITHOUT_DYING";
    public const string ACH_BEAT_THE_GAME_WITHOUT_DYING_AND_USING_ZON = "ACH_BEAT_THE_GAME_WITHOUT_DYING_AND_USING_ZON";
    /// <summary>
    /// This value ends in DAMAGE while the next one ends in DAMAGED; the names follow no pattern,
    /// so copy each one exactly.
    /// </summary>
    public const string ACH_DEFEAT_A_BOSS_WITHOUT_GETTING_DAMAGE = "ACH_DEFEAT_A_BOSS_WITHOUT_GETTING_DAMAGE";
    public const string ACH_DEFEAT_8_BOSS_WITHOUT_GETTING_DAMAGED = "ACH_DEFEAT_8_BOSS_WITHOUT_GETTING_DAMAGED";
    public const string ACH_DEFEAT_THE_8_BOSSES_WITH_THE_STREAM_FORCE = "ACH_DEFEAT_THE_8_BOSSES_WITH_THE_STREAM_FORCE";
    public const string ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_USE_SLIDE = "ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_USE_SLIDE";
    public const string ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_ATTACK_ANY_ENEMY = "ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_ATTACK_ANY_ENEMY";
    public const string ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_TAKING_A_ITEM_FROM_ENEMY_DROPPED = "ACH_ARRIVAL_A_BOSS_ROOM_WITHOUT_TAKING_A_ITEM_FROM_ENEMY_DROPPED";
    public const string ACH_DEFEAT_THE_8_BOSS_WITH_USING_WEAKNESS_OF_THEM = "ACH_DEFEAT_THE_8_BOSS_WITH_USING_WEAKNESS_OF_THEM";
    public const string ACH_DEFEAT_ALL_TYPE_OF_ENEMY = "ACH_DEFEAT_ALL_TYPE_OF_ENEMY";
    public const string ACH_FIND_OUT_ALL_TREASURES_OF_BOA_HIDDEN = "ACH_FIND_OUT_ALL_TREASURES_OF_BOA_HIDDEN";
    public const string ACH_FIND_OUT_ALL_HISTORY_SLATE = "ACH_FIND_OUT_ALL_HISTORY_SLATE";
    public const string ACH_TAKE_9_ZONS = "ACH_TAKE_9_ZONS";
    public const string ACH_KEEP_STAY_IN_THE_AIR_10_SECONDS = "ACH_KEEP_STAY_IN_THE_AIR_10_SECONDS";
    public const string ACH_DEFEAT_5_ENEMIES_BY_ONE_SHOT_UNDERWATER = "ACH_DEFEAT_5_ENEMIES_BY_ONE_SHOT_UNDERWATER";
    public const string ACH_DEFEAT_100_ENEMY = "ACH_DEFEAT_100_ENEMY";
    public const string ACH_DEFEAT_500_ENEMY = "ACH_DEFEAT_500_ENEMY";
    public const string ACH_DEFEAT_1000_ENEMY = "ACH_DEFEAT_1000_ENEMY";
    public const string ACH_DIE_101_TIMES = "ACH_DIE_101_TIMES";
    public const string ACH_DIE_WITH_A_BOSS = "ACH_DIE_WITH_A_BOSS";
    /// <summary>
    /// These two come in the opposite order to the two last-life flags in AchievementStats' hidden
    /// group, so pair them by name, not by position.
    /// </summary>
    public const string ACH_HAD_DEFEATED_AT_LAST_LIFE_BOSS_REMAINING = "ACH_HAD_DEFEATED_AT_LAST_LIFE_BOSS_REMAINING";
    public const string ACH_DEFEAT_A_BOSS_AT_LAST_LIFE_PLAYER_REMAINING = "ACH_DEFEAT_A_BOSS_AT_LAST_LIFE_PLAYER_REMAINING";
    /// <summary>
    /// This name says ATTACK where the flag in the same place in AchievementStats says Defeat
    /// (isDefeatOneBossWithUseAllForce), so a text search for one will not find the other.
    /// </summary>
    public const string ACH_ATTACK_A_BOSS_WITH_USE_ALL_FORCES = "ACH_ATTACK_A_BOSS_WITH_USE_ALL_FORCES";
    public const string ACH_DEFEAT_A_BOSS_BY_ONE_SHOT = "ACH_DEFEAT_A_BOSS_BY_ONE_SHOT";
    public const string ACH_USE_9_ZONS_AT_THE_SAME_STAGE = "ACH_USE_9_ZONS_AT_THE_SAME_STAGE";
    public const string ACH_DIE_OF_SUFFOCATION_UNDERWATER = "ACH_DIE_OF_SUFFOCATION_UNDERWATER";
    public const string ACH_ENTER_A_BOSS_ROOM_BY_WALK_BACKWARDS = "ACH_ENTER_A_BOSS_ROOM_BY_WALK_BACKWARDS";
    public const string ACH_DEFEAT_SHADOW = "ACH_DEFEAT_SHADOW";
    public const string ACH_NO_PICK_UP_THE_ZON_FROM_EMA_THROWED = "ACH_NO_PICK_UP_THE_ZON_FROM_EMA_THROWED";
    public const string ACH_STEP_ON_SHIT = "ACH_STEP_ON_SHIT";
    public const string ACH_SEE_THE_FINAL_ENDING = "ACH_SEE_THE_FINAL_ENDING";
    public const string ACH_BURN_OFF_EMAS_CLOTHES = "ACH_BURN_OFF_EMAS_CLOTHES";
    public const string ACH_FIND_OUT_BRIEFS_OF_CREATOR = "ACH_FIND_OUT_BRIEFS_OF_CREATOR";

    #endregion
}
