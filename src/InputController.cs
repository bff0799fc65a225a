using UnityEngine;

/// <summary>
/// Key bindings and pad axes. Every game script reads input through this class; the bindings are
/// static, so they outlive the instance, and system.sav keeps them as KeyCode numbers.
/// </summary>
public sealed class InputController : MonoBehaviour
{
    /// <summary>
    /// The actions that can be rebound. The eleven keyboard actions come first and the seven pad
    /// actions after them; the order indexes s_keys and s_defaultKeys.
    /// </summary>
    public enum ActionType
    {
        Up, Down, Left, Right, Shot, Jump, Slide, Pause, Call, Prev, Next,
        ShotByButton, JumpByButton, SlideByButton, PauseByButton, CallByButton, PrevByButton, NextByButton
    }

    /// <summary>
    /// Axis names. The pad's stick gives Horizontal and Vertical; the other three are read by
    /// their callers through GetAxis.
    /// </summary>
    public const string Horizontal = "Horizontal";
    public const string Vertical = "Vertical";
    public const string Horizontal2P = "Horizontal2P";
    public const string HorizontalForWeaponSelect = "HorizontalForWeaponSelect";
    public const string VerticalForWeaponSelect = "VerticalForWeaponSelect";

    // A stick pushed less than this far counts as centred.
    private const float DeadZone = 0.5f;

    // The bindings a first launch has, in ActionType order.
    private static readonly KeyCode[] s_defaultKeys =
    {
        KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
        KeyCode.X, KeyCode.Z, KeyCode.C, KeyCode.Return, KeyCode.V, KeyCode.Q, KeyCode.W,
        KeyCode.Joystick1Button2, KeyCode.Joystick1Button0, KeyCode.Joystick1Button1, KeyCode.Joystick1Button7,
        KeyCode.Joystick1Button3, KeyCode.Joystick1Button4, KeyCode.Joystick1Button5
    };

    // The current bindings, in ActionType order.
    private static readonly KeyCode[] s_keys = (KeyCode[])s_defaultKeys.Clone();

    // The stick's step (-1, 0 or 1) on the previous frame, for the one-step-a-push clicks.
    private int m_lastHorizontal;
    private int m_lastVertical;


    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static InputController instance { get; private set; }

    /// <summary>
    /// The current bindings, keyboard then pad.
    /// </summary>
    public static KeyCode Up { get { return s_keys[(int)ActionType.Up]; } }
    public static KeyCode Down { get { return s_keys[(int)ActionType.Down]; } }
    public static KeyCode Left { get { return s_keys[(int)ActionType.Left]; } }
    public static KeyCode Right { get { return s_keys[(int)ActionType.Right]; } }
    public static KeyCode Shot { get { return s_keys[(int)ActionType.Shot]; } }
    public static KeyCode Jump { get { return s_keys[(int)ActionType.Jump]; } }
    public static KeyCode Slide { get { return s_keys[(int)ActionType.Slide]; } }
    public static KeyCode Pause { get { return s_keys[(int)ActionType.Pause]; } }
    public static KeyCode Call { get { return s_keys[(int)ActionType.Call]; } }
    public static KeyCode Prev { get { return s_keys[(int)ActionType.Prev]; } }
    public static KeyCode Next { get { return s_keys[(int)ActionType.Next]; } }
    public static KeyCode ShotByButton { get { return s_keys[(int)ActionType.ShotByButton]; } }
    public static KeyCode JumpByButton { get { return s_keys[(int)ActionType.JumpByButton]; } }
    public static KeyCode SlideByButton { get { return s_keys[(int)ActionType.SlideByButton]; } }
    public static KeyCode PauseByButton { get { return s_keys[(int)ActionType.PauseByButton]; } }
    public static KeyCode CallByButton { get { return s_keys[(int)ActionType.CallByButton]; } }
    public static KeyCode PrevByButton { get { return s_keys[(int)ActionType.PrevByButton]; } }
    public static KeyCode NextByButton { get { return s_keys[(int)ActionType.NextByButton]; } }

    /// <summary>
    /// -1, 0 or 1: the bound Left/Right keys, else the pad's stick.
    /// </summary>
    public static float horizontalInput
    {
        get { return Direction(Right, Left, Horizontal); }
    }

    /// <summary>
    /// -1, 0 or 1, up being positive: the bound Up/Down keys, else the pad's stick.
    /// </summary>
    public static float verticalInput
    {
        get { return Direction(Up, Down, Vertical); }
    }

    /// <summary>
    /// True on the frame any key or button goes down.
    /// </summary>
    public static bool anyKeyDown
    {
        get { return Input.anyKeyDown; }
    }

    /// <summary>
    /// True only on the frame the stick is pushed that way, so a menu moves one step a push.
    /// </summary>
    public bool isAxisUpClick { get; private set; }
    public bool isAxisDownClick { get; private set; }
    public bool isAxisLeftClick { get; private set; }
    public bool isAxisRightClick { get; private set; }
    public bool isAxisAnyClick { get; private set; }


    private void Awake()
    {
        // The first instance persists across scenes; any later copy destroys its GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The stick clicks are worked out once a frame here and hold until the next frame's Update.
    /// </summary>
    private void Update()
    {
        int horizontal = AxisStep(Horizontal);
        int vertical = AxisStep(Vertical);

        isAxisRightClick = horizontal > 0 && m_lastHorizontal <= 0;
        isAxisLeftClick = horizontal < 0 && m_lastHorizontal >= 0;
        isAxisUpClick = vertical > 0 && m_lastVertical <= 0;
        isAxisDownClick = vertical < 0 && m_lastVertical >= 0;
        isAxisAnyClick = isAxisRightClick || isAxisLeftClick || isAxisUpClick || isAxisDownClick;

        m_lastHorizontal = horizontal;
        m_lastVertical = vertical;
    }

    public bool GetKey(KeyCode key)
    {
        return Input.GetKey(key);
    }

    public bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }

    public bool GetKeyUp(KeyCode key)
    {
        return Input.GetKeyUp(key);
    }

    public float GetAxis(string axisName)
    {
        return Input.GetAxis(axisName);
    }

    /// <summary>
    /// Binds an action to a key. The options menu and SaveDataManager both come through here.
    /// </summary>
    public static void SetKey(ActionType action, KeyCode key)
    {
        s_keys[(int)action] = key;
    }

    /// <summary>
    /// Restores the eleven keyboard bindings of a first launch; the pad bindings are kept.
    /// </summary>
    public void ResetDefaultKeyboardKey()
    {
        System.Array.Copy(s_defaultKeys, s_keys, (int)ActionType.ShotByButton);
    }

    /// <summary>
    /// Takes the bindings held in SaveDataManager's system data. A 0 (KeyCode.None) there means
    /// nothing was loaded for it, so that binding is kept.
    /// </summary>
    public void OverrideKeyBySystemSaveData()
    {
        SystemSaveData save = SaveDataManager.instance.currentSystemSaveData;
        int[] saved =
        {
            save.inputUpByKey, save.inputDownByKey, save.inputLeftByKey, save.inputRightByKey,
            save.inputShotByKey, save.inputJumpByKey, save.inputSlideByKey, save.inputPauseByKey,
            save.inputCallByKey, save.inputPrevByKey, save.inputNextByKey,
            save.inputShotByButton, save.inputJumpByButton, save.inputSlideByButton, save.inputPauseByButton,
            save.inputCallByButton, save.inputPrevByButton, save.inputNextByButton
        };

        for (int i = 0; i < saved.Length; i++)
        {
            if (saved[i] != (int)KeyCode.None)
                s_keys[i] = (KeyCode)saved[i];
        }
    }

    /// <summary>
    /// The first key down this frame in KeyCode order, or None. JoystickButtonN answers for any
    /// pad, so it is skipped and a pad button comes back as its Joystick1ButtonN code.
    /// </summary>
    public static KeyCode ReturnKeyCode()
    {
        foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (key >= KeyCode.JoystickButton0 && key < KeyCode.Joystick1Button0)
                continue;
            if (Input.GetKeyDown(key))
                return key;
        }
        return KeyCode.None;
    }

    /// <summary>
    /// The label text for a binding, e.g. "Up", "Z", "1", "Button 0".
    /// </summary>
    public static string KeyCodeToString(KeyCode key)
    {
        return key.ToString().Replace("Joystick1Button", "Button ").Replace("Arrow", "").Replace("Alpha", "");
    }

    // -1, 0 or 1 for an axis, with the dead zone applied.
    private static int AxisStep(string axisName)
    {
        float value = Input.GetAxis(axisName);
        return Mathf.Abs(value) < DeadZone ? 0 : (value > 0f ? 1 : -1);
    }

    // The two bound keys give the direction; with neither held the stick does.
    private static float Direction(KeyCode plus, KeyCode minus, string axisName)
    {
        float keys = (Input.GetKey(plus) ? 1f : 0f) - (Input.GetKey(minus) ? 1f : 0f);
        return keys != 0f ? keys : AxisStep(axisName);
    }
}
