/*
 * Keeps one persistent instance that tracks the stage-progress flow, runs a per-frame state
 * delegate and adds to play time while isOnPlay is set. Progress comes from counting cleared
 * stages in GameDataCenter, and the navigation methods hand scene loads to SceneManager.
 */
using UnityEngine;
using System;

/// <summary>
/// 游戏中的关卡进度的设置
/// <para>建议挂在整个游戏的最底层</para>
/// </summary>
public sealed class GameManager : MonoBehaviour
{
    public static GameManager instance { get; private set; }

    public GameflowState gameflowState { get; private set; }
    public bool isInFortnessState { get; set; }
    public bool isFirstIntoFortness { get; private set; }
    //游戏是否启动
    public bool isOnPlay { get; set; }

    private System.Action CurrentState;
    //游戏状态计数器
    private int m_currentStateIndex;


    //===================================================

    private void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; any later copy
        // destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            CurrentState = InitializeGameState;
            gameflowState = GameflowState.None;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
    }

    private void OnApplicationQuit()
    {
        GC.Collect();

        VibrationController.instance.StopVibration();
    }

    //当游戏程序失去焦灼时
    private void OnApplicationFocus(bool focusStatus)
    {
    }

    private void Update()
    {
        // This call has no null check; Awake sets the delegate to InitializeGameState for the kept
        // instance.
        CurrentState();

        if (isOnPlay)
            GameDataCenter.UpdataPlayTime();
    }

    //============================================
    private void InitializeGameState()
    {

    }

    private void EventBeforeEnterFortnessState()
    {
    }


    public void CheckGameState()
    {
    }

    /// <summary>
    /// 每当过一个Task关卡时更新游戏关卡状态(序列图完成后调用)
    /// </summary>
    public void UpdateGameState()
    {
        var index = 1;

        // Counts cleared stages 1 to 8 on top of a base of 1, so index ranges from 1 to 9; if
        // stages 2 and 5 are cleared, the result is 3. Entry 0 of isStageClear is not read.
        for (int i = 1; i < 9; i++)
        {
            if (GameDataCenter.isStageClear[i])
                index++;
        }
        m_currentStateIndex = index;
        // The cast relies on the GameflowState values lining up with these counts.
        gameflowState = (GameflowState)m_currentStateIndex;
    }

    /// <summary>
    /// 重置游戏状态序列
    /// </summary>
    public void ResetGameState()
    {
        gameflowState = GameflowState.None;
        m_currentStateIndex = 0;
        isInFortnessState = false;
    }

    public void SetGameflowState(GameflowState state)
    {
        // This sets the state directly and leaves m_currentStateIndex as it was.
        gameflowState = state;
    }

    //================================================================

    /// <summary>
    /// 转到打力页面
    /// </summary>
    public void GoToGetForceMenu()
    {
        SceneManager.instance.LoadLevel(SceneType.GetForceMenu);
    }

    /// <summary>
    /// 转到存档页面
    /// </summary>
    public void GoToSaveMenu()
    {
        SceneManager.instance.LoadLevel(SceneType.SaveMenu);
    }

    /// <summary>
    /// 转到试炼页面
    /// </summary>
    public void GoToTrialMenu()
    {
        SceneManager.instance.LoadLevel(SceneType.TrialMenu);
    }

    /// <summary>
    /// 转到要塞的最后一关
    /// </summary>
    public void GoToLastFortnessStage()
    {
    }
}
