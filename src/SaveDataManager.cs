/*
 * Persists settings and slot progress with BinaryFormatter under Application.persistentDataPath.
 * Awake keeps one instance across scene loads and, when system.sav is missing, writes one built
 * from the current runtime settings. Settings flow from GameDataCenter and InputController into
 * currentSystemSaveData and then to disk, and back the other way on load, including the
 * AudioManager volumes. Slot progress is staged in currentPlaySaveData and copied from
 * GameDataCenter and GameManager before each write. A slot load applies the file to those classes
 * and then refreshes the staging copy from them. Every read goes through a binder that accepts
 * only the two save data types.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class SaveDataManager : MonoBehaviour 
{
	/// <summary>
	/// Settings record. It holds defaults until LoadSystemSaveData replaces it with the
	/// deserialized file, and SaveSystemSaveDate overwrites its fields from runtime state before
	/// each write.
	/// </summary>
	[Header("System Save Data")]
	public SystemSaveData	currentSystemSaveData = new SystemSaveData();
	/// <summary>
	/// Staging copy of slot progress. It is rewritten from GameDataCenter before every slot write
	/// and after every successful slot load.
	/// </summary>
	[Header("Slot Save Data")]
	public PlaySaveData 	currentPlaySaveData = new PlaySaveData();

	// 저장 파일에서 허용된 타입만 역직렬화합니다.
	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Matches only on the full type name and ignores assemblyName. Any other name throws
		/// SerializationException, which aborts Deserialize.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if(typeName == typeof(SystemSaveData).FullName)
				return typeof(SystemSaveData);
			if(typeName == typeof(PlaySaveData).FullName)
				return typeof(PlaySaveData);
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}

	/// <summary>
	/// Set only by the first Awake. Later copies destroy themselves, so this always points at the
	/// surviving object.
	/// </summary>
	public static SaveDataManager instance
	{
		get;
		private set;
	}

	/////////////////////////////////////////////////////////
	/////////////				GET PROPERTY
	/////////////////////////////////////////////////////////
	public static bool hasSystemSaveFile
	{
		// Builds the same path that systemSaveFilePath returns.
		get
		{
			return File.Exists(Application.persistentDataPath + "/system.sav");
		}
	}

	public static string systemSaveFilePath
	{
		get
		{
			return Application.persistentDataPath + "/system.sav";
		}
	}

	/// <summary>
	/// Only the first manager initializes and survives scene loads through DontDestroyOnLoad. A
	/// second one, for example from reloading the scene that holds it, destroys its own GameObject.
	/// </summary>
	void Awake ()
	{	
		if(instance == null)
		{
			instance = this;

			Initialize();

			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Writes defaults only when system.sav is missing. An existing file is left as it is, and
	/// reading it is left to LoadSystemSaveData.
	/// </summary>
	public void Initialize()
	{
		// 파일이 없다면 초기화한 데이터 저장
		if(!hasSystemSaveFile)
		{
			currentSystemSaveData.Initialize();
			SaveSystemSaveDate();
		}
	}

	/// <summary>
	/// Booleans are stored as 1 or 0, and enums and key bindings are stored as ints, matching the
	/// conversions that LoadSystemSaveData reverses. Runtime values replace whatever the record
	/// held before.
	/// </summary>
	public void SaveSystemSaveDate()
	{
		currentSystemSaveData.language = (int)GameDataCenter.language;
		currentSystemSaveData.screenSize = (int)GameDataCenter.screenSize;
		currentSystemSaveData.vibration = GameDataCenter.enableVibration ? 1 : 0;
		currentSystemSaveData.damageDisplay = GameDataCenter.isDamageDisplay ? 1 : 0;
		currentSystemSaveData.musicVolume = GameDataCenter.musicVolume;
		currentSystemSaveData.soundVolume = GameDataCenter.soundVolume;

        currentSystemSaveData.inputUpByKey = (int)InputController.Up;
        currentSystemSaveData.inputDownByKey = (int)InputController.Down;
        currentSystemSaveData.inputLeftByKey = (int)InputController.Left;
        currentSystemSaveData.inputRightByKey = (int)InputController.Right;
        currentSystemSaveData.inputShotByKey = (int)InputController.Shot;
        currentSystemSaveData.inputJumpByKey = (int)InputController.Jump;
        currentSystemSaveData.inputSlideByKey = (int)InputController.Slide;
        currentSystemSaveData.inputPauseByKey = (int)InputController.Pause;
        currentSystemSaveData.inputCallByKey = (int)InputController.Call;
        currentSystemSaveData.inputPrevByKey = (int)InputController.Prev;
        currentSystemSaveData.inputNextByKey = (int)InputController.Next;

        currentSystemSaveData.inputShotByButton = (int)InputController.ShotByButton;
        currentSystemSaveData.inputJumpByButton = (int)InputController.JumpByButton;
        currentSystemSaveData.inputSlideByButton = (int)InputController.SlideByButton;
        currentSystemSaveData.inputPauseByButton = (int)InputController.PauseByButton;
        currentSystemSaveData.inputCallByButton = (int)InputController.CallByButton;
        currentSystemSaveData.inputPrevByButton = (int)InputController.PrevByButton;
        currentSystemSaveData.inputNextByButton = (int)InputController.NextByButton;

		BinaryFormatter formatter = new BinaryFormatter();
		FileStream file;
		
		if(File.Exists(systemSaveFilePath))
		{
			file = File.Open(systemSaveFilePath, FileMode.Open);
		}
		else
		{
			// 파일의 읽기 쓰기 완료 동안 다른 프로세스에서 엑세스 시도 하면 IOException 예외가 발생함.
			file = File.Create(systemSaveFilePath);
		}
		
		formatter.Serialize(file, currentSystemSaveData);
		file.Close();
	}

	/// <summary>
	/// With no file, the in-memory record (defaults or the last saved values) is applied instead,
	/// so runtime settings are still pushed out. Any stored int above zero turns vibration or
	/// damage display on.
	/// </summary>
	public void LoadSystemSaveData()
	{
		BinaryFormatter formatter = new BinaryFormatter();
		// With the binder, a file holding any type other than SystemSaveData or PlaySaveData fails
		// to load with SerializationException.
		formatter.Binder = new SaveDataBinder();
		
		if(File.Exists(systemSaveFilePath))
		{		
			FileStream file = File.Open(systemSaveFilePath, FileMode.Open);
			currentSystemSaveData = (SystemSaveData)formatter.Deserialize(file);
			file.Close();
		}

		GameDataCenter.language = (Option.Language)currentSystemSaveData.language;
		GameDataCenter.screenSize = (Option.ScreenSize)currentSystemSaveData.screenSize;
		GameDataCenter.enableVibration = currentSystemSaveData.vibration > 0 ? true : false;
		GameDataCenter.isDamageDisplay = currentSystemSaveData.damageDisplay > 0 ? true : false;
		GameDataCenter.musicVolume = currentSystemSaveData.musicVolume;
		GameDataCenter.soundVolume = currentSystemSaveData.soundVolume;
		// Needs AudioManager.instance to exist already; otherwise this line throws
		// NullReferenceException.
		AudioManager.instance.SetMusicVolume(currentSystemSaveData.musicVolume);
		AudioManager.instance.SetSoundVolume(currentSystemSaveData.soundVolume);

		// Each stored int is cast back to KeyCode for SetKey, and the button bindings below are
		// handled the same way.
		InputController.SetKey(InputController.ActionType.Up, (KeyCode)currentSystemSaveData.inputUpByKey);
		InputController.SetKey(InputController.ActionType.Down, (KeyCode)currentSystemSaveData.inputDownByKey);
		InputController.SetKey(InputController.ActionType.Left, (KeyCode)currentSystemSaveData.inputLeftByKey);
		InputController.SetKey(InputController.ActionType.Right, (KeyCode)currentSystemSaveData.inputRightByKey);
		InputController.SetKey(InputController.ActionType.Shot, (KeyCode)currentSystemSaveData.inputShotByKey);
		InputController.SetKey(InputController.ActionType.Jump, (KeyCode)currentSystemSaveData.inputJumpByKey);
		InputController.SetKey(InputController.ActionType.Slide, (KeyCode)currentSystemSaveData.inputSlideByKey);
		InputController.SetKey(InputController.ActionType.Pause, (KeyCode)currentSystemSaveData.inputPauseByKey);
		InputController.SetKey(InputController.ActionType.Call, (KeyCode)currentSystemSaveData.inputCallByKey);
		InputController.SetKey(InputController.ActionType.Prev, (KeyCode)currentSystemSaveData.inputPrevByKey);
		InputController.SetKey(InputController.ActionType.Next, (KeyCode)currentSystemSaveData.inputNextByKey);

		InputController.SetKey(InputController.ActionType.ShotByButton, (KeyCode)currentSystemSaveData.inputShotByButton);
		InputController.SetKey(InputController.ActionType.JumpByButton, (KeyCode)currentSystemSaveData.inputJumpByButton);
		InputController.SetKey(InputController.ActionType.SlideByButton, (KeyCode)currentSystemSaveData.inputSlideByButton);
		InputController.SetKey(InputController.ActionType.PauseByButton, (KeyCode)currentSystemSaveData.inputPauseByButton);
		InputController.SetKey(InputController.ActionType.CallByButton, (KeyCode)currentSystemSaveData.inputCallByButton);
		InputController.SetKey(InputController.ActionType.PrevByButton, (KeyCode)currentSystemSaveData.inputPrevByButton);
		InputController.SetKey(InputController.ActionType.NextByButton, (KeyCode)currentSystemSaveData.inputNextByButton);
	}

	public void SaveSaveDataToSlot(int slot)
	{
		// The slot is clamped to 0 through 6, so there are at most seven files, savedata0.sav to
		// savedata6.sav. Slot 9 writes savedata6.sav and slot -1 writes savedata0.sav. The staging
		// copy is refreshed from runtime state first, so the file reflects the game at the moment
		// of the call.
		slot = Mathf.Clamp(slot, 0, 6);
		string saveFilePath = Application.persistentDataPath + "/savedata" + slot + ".sav";

		UpdateCurrentSaveDataFromGameDataCenter();

		BinaryFormatter formatter = new BinaryFormatter();
		FileStream file;
		
		if(File.Exists(saveFilePath))
		{
			file = File.Open(saveFilePath, FileMode.Open);
		}
		else
		{
			// 파일의 읽기 쓰기 완료 동안 다른 프로세스에서 엑세스 시도 하면 IOException 예외가 발생함.
			file = File.Create(saveFilePath);
		}
		
		formatter.Serialize(file, currentPlaySaveData);
		file.Close();
	}

	// 해당 슬롯에 저장된 데이터를 불러옵니다.
	public void LoadSaveDataFromSlot(int slot)
	{
		// A missing slot file is ignored and changes nothing. Otherwise the file's data is applied
		// to GameDataCenter and GameManager first and then copied back into currentPlaySaveData,
		// so the staging copy mirrors runtime state rather than holding the deserialized object.
		slot = Mathf.Clamp(slot, 0, 6);
		string saveFilePath = Application.persistentDataPath + "/savedata" + slot + ".sav";

		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new SaveDataBinder();
		
		if(File.Exists(saveFilePath))
		{		
			FileStream file = File.Open(saveFilePath, FileMode.Open);
			PlaySaveData savedata = (PlaySaveData)formatter.Deserialize(file);
			OverrideGameDataCenterBySpecifySaveData(savedata);
			UpdateCurrentSaveDataFromGameDataCenter();
			file.Close();
		}
	}

	public PlaySaveData GetSaveDataFromSlot(int slot)
	{
		// Reads a slot without touching runtime state or currentPlaySaveData. There is no
		// existence check, so a missing file makes File.Open throw FileNotFoundException;
		// CheckSlotSaveDataExist can answer that question first.
		slot = Mathf.Clamp(slot, 0, 6);
		string saveFilePath = Application.persistentDataPath + "/savedata" + slot + ".sav";

		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new SaveDataBinder();

		FileStream file = File.Open(saveFilePath, FileMode.Open);
		PlaySaveData savedata = (PlaySaveData)formatter.Deserialize(file);
		file.Close();

		return savedata;
	}

	public bool CheckSlotSaveDataExist(int slot)
	{
		// Uses the same clamping, so an out-of-range slot reports on slot 0 or slot 6.
		slot = Mathf.Clamp(slot, 0, 6);
		string saveFilePath = Application.persistentDataPath + "/savedata" + slot + ".sav";

		return (File.Exists(saveFilePath));
	}

	// 현재 게임의 상태를 저장할 수 있도록 데이터를 복사합니다.
	public void UpdateCurrentSaveDataFromGameDataCenter()
	{
		// Requires GameManager.instance. Each loop runs to the GameDataCenter array length, which
		// must not exceed the fixed PlaySaveData sizes of 13, 9, 9 and 9, or
		// IndexOutOfRangeException is thrown. Shorter runtime arrays leave the remaining entries
		// as they were.
		currentPlaySaveData.life = GameDataCenter.Life;
		currentPlaySaveData.zon = GameDataCenter.Zon;
		currentPlaySaveData.playTime = GameDataCenter.playTime;
		currentPlaySaveData.isSuperTayalman = GameDataCenter.isSuperTayalmanMode;
		currentPlaySaveData.gamePlayState = (int)GameManager.instance.gameflowState;

		for(int i = 0; i < GameDataCenter.isStageClear.Length; i++)
		{
			currentPlaySaveData.isStageClear[i] = GameDataCenter.isStageClear[i];
		}
		for(int i = 0; i < GameDataCenter.isZonGet.Length; i++)
		{
			currentPlaySaveData.isZonGet[i] = GameDataCenter.isZonGet[i];
		}
		for(int i = 0; i < GameDataCenter.isWeaponGet.Length; i++)
		{
			currentPlaySaveData.isWeaponGet[i] = GameDataCenter.isWeaponGet[i];
		}
		for(int i = 0; i < GameDataCenter.isSlateGet.Length; i++)
		{
			currentPlaySaveData.isSlateGet[i] = GameDataCenter.isSlateGet[i];
		}

		currentPlaySaveData.hasDefeatShadow = GameDataCenter.hasDefeatShadow;
	}

	// 내가 현재 저장해둔 데이터로 게임 진행 상태를 변경합니다.
	public void OverrideGameDataCenterFromCurrentSaveData()
	{
		// Unlike OverrideGameDataCenterBySpecifySaveData, this leaves isSuperTayalmanMode
		// unchanged.
		GameDataCenter.SetLife(currentPlaySaveData.life);
		// Restores from the staging copy, which holds whatever the last slot write or load left
		// there, and reads no file.
		GameDataCenter.SetZon(currentPlaySaveData.zon);
		GameDataCenter.SetPlayTime(currentPlaySaveData.playTime);
		GameManager.instance.SetGameflowState((GameflowState)currentPlaySaveData.gamePlayState);

		// Here the flow state is set before the flags are copied, the reverse of the order in
		// OverrideGameDataCenterBySpecifySaveData. The same 13, 9, 9, 9 length limit applies to
		// these loops.
		for(int i = 0; i < GameDataCenter.isStageClear.Length; i++)
		{
			GameDataCenter.isStageClear[i] = currentPlaySaveData.isStageClear[i];
		}
		for(int i = 0; i < GameDataCenter.isZonGet.Length; i++)
		{
			GameDataCenter.isZonGet[i] = currentPlaySaveData.isZonGet[i];
		}
		for(int i = 0; i < GameDataCenter.isWeaponGet.Length; i++)
		{
			GameDataCenter.isWeaponGet[i] = currentPlaySaveData.isWeaponGet[i];
		}
		for(int i = 0; i < GameDataCenter.isSlateGet.Length; i++)
		{
			GameDataCenter.isSlateGet[i] = currentPlaySaveData.isSlateGet[i];
		}

		GameDataCenter.hasDefeatShadow = currentPlaySaveData.hasDefeatShadow;
	}

	// 저장된 데이터대로 내용을 변경합니다.
	public void OverrideGameDataCenterBySpecifySaveData(PlaySaveData savedata)
	{
		// The given record's arrays must be at least as long as the GameDataCenter arrays, or
		// indexing throws. Flags are copied before life, zon, play time, the super mode flag and
		// the flow state are set.
		for(int i = 0; i < GameDataCenter.isStageClear.Length; i++)
		{
			GameDataCenter.isStageClear[i] = savedata.isStageClear[i];
		}
		for(int i = 0; i < GameDataCenter.isZonGet.Length; i++)
		{
			GameDataCenter.isZonGet[i] = savedata.isZonGet[i];
		}
		for(int i = 0; i < GameDataCenter.isWeaponGet.Length; i++)
		{
			GameDataCenter.isWeaponGet[i] = savedata.isWeaponGet[i];
		}
		for(int i = 0; i < GameDataCenter.isSlateGet.Length; i++)
		{
			GameDataCenter.isSlateGet[i] = savedata.isSlateGet[i];
		}
		
		GameDataCenter.hasDefeatShadow = savedata.hasDefeatShadow;

		GameDataCenter.SetLife(savedata.life);
		GameDataCenter.SetZon(savedata.zon);
		GameDataCenter.SetPlayTime(savedata.playTime);
		GameDataCenter.isSuperTayalmanMode = savedata.isSuperTayalman;
        // The saved flow state is restored as is: it also tells the fortress stages (9th to 11th
        // clears) that the first eight stage flags cannot.
        GameManager.instance.SetGameflowState((GameflowState)savedata.gamePlayState);
	}
}
