/*
 * Serializable progress record for one save slot: fixed-size flag arrays (13 stages, 9 each for
 * zon, weapon and slate) plus counters and the flow state.
 */
using UnityEngine;

[System.Serializable]
public class PlaySaveData
{
	public bool[] isStageClear = new bool[13];
	public bool[] isZonGet = new bool[9];
	public bool[] isWeaponGet = new bool[9];
	public bool[] isSlateGet = new bool[9];
    public float playTime;
    public int gamePlayState;
    public int life;
    public int zon;

	public bool hasDefeatShadow;
	public bool isSuperTayalman;
}
