/*
 * Serializable settings record written to system.sav: language, screen size, toggles, volumes and
 * one int per input binding. Initialize fills it from the live GameDataCenter and InputController
 * values, and SaveDataManager reads and writes the same fields.
 */
using UnityEngine;

[System.Serializable]
public class SystemSaveData
{
	/// <summary>
	/// language and screenSize hold enum values as ints. vibration and damageDisplay hold 1 or 0,
	/// and any value above zero reads back as on.
	/// </summary>
	public int language;
	public int vibration;
	public int screenSize;
	public int damageDisplay;
	public float musicVolume;
	public float soundVolume;
    
    /// <summary>
    /// Each binding holds a KeyCode value as an int, for keys and for the ByButton actions alike,
    /// and is cast back to KeyCode on load.
    /// </summary>
    public int inputUpByKey;
    public int inputDownByKey;
    public int inputLeftByKey;
    public int inputRightByKey;
    public int inputShotByKey;
    public int inputJumpByKey;
    public int inputSlideByKey;
    public int inputCallByKey;
    public int inputPauseByKey;
    public int inputPrevByKey;
    public int inputNextByKey;
    public int inputShotByButton;
    public int inputJumpByButton;
    public int inputSlideByButton;
    public int inputCallByButton;
    public int inputPauseByButton;
    public int inputPrevByButton;
    public int inputNextByButton;

	/// <summary>
	/// Takes a snapshot of the current runtime settings. SaveDataManager.Initialize calls it when
	/// no system.sav exists, just before writing the first file.
	/// </summary>
	public void Initialize()
	{
		language = (int)GameDataCenter.language;
		vibration = GameDataCenter.enableVibration ? 1 : 0;
		screenSize = (int)GameDataCenter.screenSize;
		damageDisplay = GameDataCenter.isDamageDisplay ? 1 : 0;
		musicVolume = GameDataCenter.musicVolume;
		soundVolume = GameDataCenter.soundVolume;
        
        inputUpByKey = (int)InputController.Up;
        inputDownByKey = (int)InputController.Down;
        inputLeftByKey = (int)InputController.Left;
        inputRightByKey = (int)InputController.Right;
        inputShotByKey = (int)InputController.Shot;
        inputJumpByKey = (int)InputController.Jump;
        inputSlideByKey = (int)InputController.Slide;
        inputPauseByKey = (int)InputController.Pause;
        inputCallByKey = (int)InputController.Call;
        inputPrevByKey = (int)InputController.Prev;
        inputNextByKey = (int)InputController.Next;
        inputShotByButton = (int)InputController.ShotByButton;
        inputJumpByButton = (int)InputController.JumpByButton;
        inputSlideByButton = (int)InputController.SlideByButton;
        inputPauseByButton = (int)InputController.PauseByButton;
        inputCallByButton = (int)InputController.CallByButton;
        inputPrevByButton = (int)InputController.PrevByButton;
        inputNextByButton = (int)InputController.NextByButton;
	}
}
