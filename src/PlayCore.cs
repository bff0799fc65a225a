/*
 * Runs one stage of play as a timed state machine. Update calls whatever method CurrentState
 * holds, and each timed state adds GameDataCenter.deltaTime to m_stateTimer until its limit, then
 * sets it back to zero and hands over to the next state. A run goes Standby, Reset, fade in, Ready
 * countdown, Start and Play. Outside callers switch play to the boss intro and then the fight, and
 * both play and fight end in CompleteState, which either resets the stage at the saved checkpoint
 * or fades out to another scene. ResetState restores checkpoint positions, player, camera, boss,
 * UI and enemies, while camera transitions despawn and respawn each area's objects. Achievement
 * flags are tracked alongside and read when the boss room is reached or the boss dies.
 */
using UnityEngine;

public class PlayCore : MonoBehaviour {

    /// <summary>
    /// ③ステージ選択メニューにてFりあてたステージの種類
    /// </summary>
    [Header("Stage")]
    [SerializeField] protected StageType m_stage;                            // 現在プレイされているステージ名

    /// <summary>
    /// 現在プレイされている中、すでにクリアをしたかどうかを識別する。
    /// クリアをしたかどうかはGameDataCenter.isStageClearで確認可能。
    /// </summary>
    public bool isCurrentStageAlreadyCleared {
        // Indexes the shared clear table by the stage enum's integer value, so m_stage must map to
        // a valid index of GameDataCenter.isStageClear.
        get { return GameDataCenter.isStageClear [(int)m_stage]; }
    }


    [SerializeField] protected BossTrigger m_bossTrigger;                    // ボスイベントのトリガー
    [SerializeField] protected CameraTrigger m_bossGateTrigger0;             // 入口（左）ボスのいる区画の入口（左）を塞ぐコリジョン
    [SerializeField] protected CameraTrigger m_bossGateTrigger1;             // 入口（右）ボスのいる区画の入口（右）を塞ぐコリジョン

    /// <summary>
    /// 現在ゲーム進め中のポーズ中の識別ができるbool値。
    /// true=ポーズ中
    /// </summary>
    public bool isPause { get; protected set; }                             // 現在ゲーム進め中のポーズ中の識別

    /// <summary>
    /// プレイヤーの現在位置(x,y)
    /// </summary>
    public Vector2 currentPosition { get; protected set; }                  // プレイヤーの現上位置を保存する変数

    /// <summary>
    /// 現在ステージのトランフトが動いているかを示すための。
    /// CheckePointの現在区間を切り替えるため
    /// </summary>
    public bool isInTransition {
        get {
            // True for any transition stage other than None; PlayState reads it to hold back pause
            // and dog calls while the camera moves between areas.
            return CameraAreaManager.instance.TransitionStage == TransitionStage.None ? false : true;
        }
    }

	#region [Area Position] PlayerがPlayし始めるの場所情報など

    /// <summary>
    /// initial area position.
    /// </summary>
    [System.Serializable]
    public class Area {
        /// <summary>
        /// カメラ初期化位置
        /// </summary>
        public Transform cameraPosition;            // カメラ初期化位置
        /// <summary>
        /// プレイヤー初期化位置
        /// </summary>
        public Transform playerPosition;            // プレイヤー初期化位置
        /// <summary>
        /// プレイヤーが初期化後見ている方向を指定
        /// </summary>
        public bool faceRight = true;               // プレイヤーが初期化後見ている方向を指定
    }

    /// <summary>
    /// 現在Stageプレイしている区画の場所を現す。　
    /// </summary>
    public enum Checkpoint {
        /// <summary>
        /// Start is the enum's default, so checkpoint holds Start until SetCheckpoint is called,
        /// and a fresh scene places player and camera at m_areaStart.
        /// </summary>
        Start,
        First,
        Second,
        Third,
        Gate,
    }

    /// <summary>
    /// 現在のチェックポイント
    /// </summary>
    public Checkpoint checkpoint { get; protected set; }

    /// <summary>
    /// Each Area gives the player spawn transform, camera start transform and facing that
    /// ResetPlayerAndCameraPosition uses for the matching Checkpoint; its transforms are read
    /// without null checks, so both must be assigned.
    /// </summary>
    [Header("Area Position")]
    [SerializeField] protected Area m_areaStart;                                // 第一エリアの初期化場所(カメラ、プレイヤー、プレイヤーが見る方向)
    [SerializeField] protected Area m_areaFirst;                                // 第二エリアの初期化場所(カメラ、プレイヤー、プレイヤーが見る方向)
    [SerializeField] protected Area m_areaSecond;                               // 第三エリアの初期化場所(カメラ、プレイヤー、プレイヤーが見る方向)
    [SerializeField] protected Area m_areaThird;                                // 第四エリアの初期化場所(カメラ、プレイヤー、プレイヤーが見る方向)
    [SerializeField] protected Area m_areaGate;                                 // ボスエリアの初期化場所(カメラ、プレイヤー、プレイヤーが見る方向)

    #endregion

    #region [Reference Objects] Referenceしている各種オブジェクト（インスペッカに表示するオブジェクト）

    [Header("Reference Objects")]
    [SerializeField] protected UIPlayMainController m_ui;                           // プレイ中に使うUIのReferenceオブジェクト
    [SerializeField] protected PlayerMainController m_player;                       // プレイヤーを動かすことができるコントローラー
    [SerializeField] protected DogController m_dog;                                 // ドッグを動かすコントローラー
    [SerializeField] protected EmaController m_ema;                                 // エマを動かすことができるコントローラー
    [SerializeField] protected Boss m_boss;                                         // ボス1を管理するコントローラー
    [SerializeField] protected CameraController m_camera;                           // カメラコントローラー、主にソーキング機能提供
    [SerializeField] protected CameraAreaManager m_cameraAreaManager;               // カメラの位置を決めてくれるマネジャー
    [SerializeField] protected PlayDataCenter m_playDataCenter;                     // プレイ中のオブジェクトを保管しているデータセントタ

    /// <summary>
    /// プレイシーンの状態
    /// </summary>
    public enum State {
        None,
        Standby,
        Ready,
        Start,
        Play,
        Intro,
        Fight,
        Complete,
        Win,
        Clear,
        End,
        Reset,
    }

    /// <summary>
    /// Stage内のPlayerを含んだすべてのオブジェクトの状態
    /// </summary>
    public State state { get; protected set; }                                      // プレイシーンの現在状態

    #endregion

    #region [Achievement Object] Achievement判断するため用意した変数

    /// <summary>
    /// Bossと戦う火山オブジェクトに衝突したかどうか検知する
    /// </summary>
    [Header("Achievement Object")]
    [SerializeField] protected TriggerHelper m_gateTriggerHelper;                   // ボス部屋到着Achievementを判定するためのTrigger検知

    /// <summary>
    /// ボス部屋に突入したときからプレイヤーがダメージをうけていないかどうか
    /// </summary>
    protected bool m_wasNotGettingDamagedOnBossFight;

    /// <summary>
    /// ボス部屋前の区画に入ってからプレイヤーがダメージをうけていないかどうか
    /// </summary>
    protected bool m_wasNotGettingDamagedBeforeArrvalBossRoom;

    /// <summary>
    /// ボス区画に移動する前にスライディングしたかどうか
    /// </summary>
    protected bool m_wasNotSlide;

    /// <summary>
    /// Zon使用のAchievementを一度だけ解除するための変数
    /// </summary>
    protected bool m_isOnceUnlockAchievement;

    /// <summary>
    /// ステージ開始時のZonの数
    /// </summary>
    protected int m_initialZonAmount;

    #endregion

    /// <summary>
    /// Shared by every timed state: each one adds GameDataCenter.deltaTime until its limit, then
    /// sets it back to zero before switching, so the next state counts from zero.
    /// </summary>
    protected float m_stateTimer;
    /// <summary>
    /// Lets FightState handle the boss's death only once per attempt; ResetState sets it back to
    /// true for the next try.
    /// </summary>
    protected bool m_isOnceState = true;                                        // StateIf分岐文が一度したらスキップするための変数
    /// <summary>
    /// Set when leaving from the pause menu so that pause input is ignored during the fade-out;
    /// ResetState clears it.
    /// </summary>
    protected bool m_isOnExitStage;                                             // ステージを効率的に抜け出すために処理（エマゲット機能・強制的に抜け出す）
    /// <summary>
    /// The state method that Update runs each frame; state is only a readable label set next to it,
    /// while this delegate is what drives the scene.
    /// </summary>
    protected System.Action CurrentState;

    /// <summary>
    /// Assigned in Initialize, so it points at the most recently awakened PlayCore.
    /// </summary>
    public static PlayCore instance { get; protected set; }

    /// <summary>
    /// Referenceしているプレイヤーを動かすためのオブジェクトを返します。
    /// </summary>
    public PlayerMainController Player { get; protected set; }                              // 初期化のときにGameDataCenterに保存されているPlayerタイプを反映する

    public UIPlayMainController UI { get; protected set; }

    /// <summary>
    /// ボス関連情報が保存しているオブジェクトを返します。　
    /// </summary>
    public Boss Boss { get; protected set; }

    /// <summary>
    /// Runs Initialize before any Update, so CurrentState already holds StandbyState on the first
    /// frame.
    /// </summary>
    protected virtual void Awake() {
        this.Initialize();                                                                  // 初期化
    }

    protected virtual void Update() {
        // Invokes the current state; a state that assigns a new CurrentState takes effect from the
        // next frame.
        this.CurrentState();
    }



    // ステージ起動する時の状態値を初期化
    protected virtual void StandbyState() {      
        // Waits one second of GameDataCenter.deltaTime before resetting the stage; a retry after
        // death also comes back here through FadeToResetState.
        if( m_stateTimer < 1f ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;
            CurrentState = ResetState;
        }
    }

    // プレイシーンのオブジェクトを初期化（プレイヤーの入力値、エマ、ドッグなど）
    protected virtual void ResetState() {
        m_wasNotGettingDamagedOnBossFight = true;                                               // ボス部屋に突入したときからプレイヤーがダメージをうけていないかどうかを判断する変数
        // The pre-boss-room flags are reset only at the Start checkpoint, so a death after a later
        // checkpoint keeps any slide or enemy attack already recorded for this run.
        if( this.checkpoint == Checkpoint.Start ) {
            m_wasNotGettingDamagedBeforeArrvalBossRoom = true;                                  // ボス部屋前の区画に入ってからプレイヤーがダメージをうけていないかどうかを判断する変数
            m_wasNotSlide = true;                                                               // ボス区画に移動する前にスライディングしたかどうかを判断する変数
            PlayDataCenter.instance.hasNotAttackEnemy = true;
            PlayDataCenter.instance.hasNotTakeItemFromEnemyDrop = true;
        }

        ////////////////////////////////////////////////////////
        /// プレイシーンの状態（各ステータスの状態を初期化）
        ////////////////////////////////////////////////////////
        m_isOnceState = true;
        m_isOnExitStage = false;
        // state reads Ready during the fade-in, though the ready countdown itself only runs after
        // FadeToReadyState.
        this.state = State.Ready;


        ////////////////////////////////////////////////////////
        /// 準備
        ////////////////////////////////////////////////////////
        if( this.checkpoint == Checkpoint.Gate ) {
            // At the Gate checkpoint the boss entrance trigger is closed again before the player
            // is placed in the boss area.
            m_bossGateTrigger0.CloseTrigger();
        }

        ResetPlayerAndCameraPosition();                                                         // プレイヤーとカメラのサイズと現在位置を初期化

        this.Player.ResetWeaponChargeState();                                                  // 武器のチャージ状態を初期化

        this.Player.ResetAllController();                                                       // プレイヤーの関連機能（緩衝、無敵、移動方向など）が処理を初期化 PlayerState.cs
        this.Player.isInBossIntro = false;

        this.Boss.Reset();                                                                      // ボスオブジェクトを初期化
        m_bossTrigger.Reset();                                                                  // ボスの登場前後の関連機能を初期化

        this.UI.ResetWeaponIndex();

        // Reads Boss.life after Boss.Reset above, so the gauge shows the value restored for this
        // attempt.
        this.UI.SetBossValue( this.Boss.life );
        this.UI.ShowBossStatus( false );                                                        // プレイ中Uiを隠す
        this.UI.ShowPlayerStatus( false );                                                      // プレイ中Uiを隠す

        // Enemies and mechanisms are reset here but spawned again only in StartState, after the
        // ready countdown.
        m_playDataCenter.ResetAllEnemy();                                                       // 敵オブジェクトを初期化
        m_playDataCenter.ResetAllMechanism();

        ////////////////////////////////////////////////////////
        /// 状態値を切り替える
        CurrentState = FadeToReadyState;
        ////////////////////////////////////////////////////////


        // カメラが揺れているかをチェック防御コーディd
        if( m_camera.isOnShaking ) {
            // A shake still running from the previous attempt is stopped; all sound is then cut,
            // the fade-in starts and the stage track restarts.
            m_camera.StopShakeCamera();
        }

        // サウンド関連コントローラーの初期化
        AudioManager.instance.StopAllSound();                                                       // プレイ中の曲とサウンドを消す

        //////////////////////////////////////////////
        FadeController.instance.FadeIn();
        //////////////////////////////////////////////
        PlayStageMusic();
    }

    /// <summary>
    /// Waits FadeController.instance.time so the player only appears once the fade-in has finished,
    /// then shows it in its Ready pose.
    /// </summary>
    protected virtual void FadeToReadyState() {
        if( m_stateTimer < FadeController.instance.time ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;
            this.Player.ShowPlayer( true );
            this.Player.SetAnimatorPose( "Ready" );
            this.state = State.Ready;
            CurrentState = ReadyState;
        }
    }


    // プレイ開始前のプレイシーン状態値
    protected virtual void ReadyState() {
        // A 2.5 second countdown: for the first 1.7 seconds the UI runs its ready update, for the
        // remaining 0.8 seconds the ready label is hidden, then StartState follows.
        if( m_stateTimer < 2.5f ) {
            m_stateTimer += GameDataCenter.deltaTime;
            if( m_stateTimer < 1.7f ) {
                this.UI.UpdateOnReady();
            } else {
                this.UI.ShowReadyLabel( false );
            }
        } else {
            m_stateTimer = 0f;
            CurrentState = StartState;
        }
    }


    // 表示をPlayerStateに変更する
    protected virtual void StartState() {
        // Runs for a single frame: shows the player HUD, gives the player control, spawns the
        // area's enemies and mechanisms and moves on to PlayState.
        this.UI.OnStart();
        this.UI.ShowPlayerStatus( true );

        this.Player.isEnable = true;

        m_playDataCenter.SpawnAllEnemy();
        m_playDataCenter.SpawnAllMechanism();

        // BossTriggerに到着時ボス登場イベント発生
        if( !isCurrentStageAlreadyCleared ) {
            // A cleared stage gets no boss spawn, and IntroState likewise skips straight to
            // CompleteState for a cleared stage.
            this.Boss.Spawn();
        }

        CurrentState = PlayState;
    }


    /// <summary>
    /// Each frame of normal play tracks the no-slide flag, checks for death, and otherwise handles
    /// pause and dog input before updating the UI.
    /// </summary>
    protected virtual void PlayState() {
        // Once a slide is seen this flag stays false until ResetState at the Start checkpoint;
        // CheckAchievement_ArrivalBossRoom reads it at the gate.
        if (m_wasNotSlide && this.m_player.isOnSlide)
        {
            m_wasNotSlide = false;                                                                  // ボス区画に移動する前にスライディングしたかどうかを判断する変数
        }

        if( m_isOnceUnlockAchievement && m_initialZonAmount == 9 && GameDataCenter.Zon == 0 ) {
            m_isOnceUnlockAchievement = false;
            AchievementHandler.instance.HandleAchievement_38_Use9ZonsAtTheSameStage();
        }

        // プレイヤーが死んだかどうかを判断する用
        if( this.Player.isDead ) {
            // On death, control and the weapon UI are taken away and the music stops;
            // CompleteState then waits three seconds, as the boss is alive, before choosing
            // between retry and menu.
            this.Player.isEnable = false;

            this.UI.ShowWeaponUI( false );

            this.state = State.Complete;

            AudioManager.instance.StopMusic();

            CurrentState = CompleteState;

        } else {
            // Pause and dog calls are ignored while the player is recovering or the camera is in a
            // transition; pause wins when both keys arrive in the same frame, and pause is also
            // ignored once m_isOnExitStage is set.
            if( !this.Player.isRecovering && !this.isInTransition ) {
                // Pause画面に入る
                if( ( InputController.instance.GetKeyDown( InputController.Pause ) || InputController.instance.GetKeyDown( InputController.PauseByButton ) ) && !m_isOnExitStage ) {
                    ShowPauseMenu();
                } else if ( InputController.instance.GetKeyUp( InputController.Call ) || InputController.instance.GetKeyUp( InputController.CallByButton ) ) {
                    CallDog();
                }
            }

            this.UI.OnUpdate();
        }
    }

    /// <summary>
    /// Entered from StartBossIntroEvent; it calls Boss.UpdateOnIntro each frame and keeps the boss
    /// gauge current, and FightState takes over only when EndBossIntroEvent is called.
    /// </summary>
    protected virtual void IntroState() {

        // すでにクリアしたステージの場合
        if( this.isCurrentStageAlreadyCleared ) {
            AudioManager.instance.StopMusic();
            CurrentState = CompleteState;
            this.state = State.Complete;

        } else {
            this.Boss.UpdateOnIntro();                          // ボスを獲得するアニメーションの完了したかどうか判断する
            this.UI.OnUpdate();
            this.UI.SetBossValue( this.Boss.life );
        }
    }


    /// <summary>
    /// Works like PlayState for the boss fight, but also records damage taken and handles the
    /// boss's death, and its pause and dog input has no camera transition check.
    /// </summary>
    protected virtual void FightState() {
        // The first hurt frame clears both the local no-damage flag and the shared GameDataCenter
        // one; ResetState restores only the local flag.
        if( m_wasNotGettingDamagedOnBossFight && this.m_player.isOnHurt) {                              // ボス部屋に進入してからダメージを受けたかどうか判定
            m_wasNotGettingDamagedOnBossFight = false;                                                  // ボス部屋に突入したときからプレイヤーがダメージをうけていないかどうかを判断する変数
            GameDataCenter.hasNotGettingDamaged = false;                                                // 現在ゲーム進行中ボス部屋でダメージをうけていないかどうかを判断する変数
        }

        if( m_isOnceUnlockAchievement && m_initialZonAmount == 9 && GameDataCenter.Zon == 0 ) {
            m_isOnceUnlockAchievement = false;
            AchievementHandler.instance.HandleAchievement_38_Use9ZonsAtTheSameStage();
        }

        // m_isOnceState keeps this block from repeating; if the player also dies in the same
        // frame, the death branch below still runs and CompleteState then sees both dead.
        if( this.Boss.isDead && m_isOnceState ) {
            m_isOnceState = false;

            if( m_wasNotGettingDamagedOnBossFight ) {
                AchievementHandler.instance.HandleAchievement_16_DefeatBossWithoutGettingDamage();
            }

            // Achievement. 撃破したときにプレイヤーのLifeを１を残たかどうかを確認
            if( this.Player.life == 1) {
                AchievementHandler.instance.HandleAchievement_35_DefeatBossAtLastLifeRemaining();
            }

            // CheckAchievement_DefeatBossWithoutGettingDamaged is empty in this class, so this
            // call only has an effect where a derived class overrides it.
            if(m_wasNotGettingDamagedOnBossFight) {
                CheckAchievement_DefeatBossWithoutGettingDamaged();
            }

            AudioManager.instance.StopMusic();

            this.UI.ShowWeaponUI( false );

            //===========================================
            // Playerのコーティング機能を終了
            this.Player.isEnable = false;
            this.Player.RebindPlayerMovement();
            this.Player.StopAllAnimation();
            //===========================================


            CurrentState = CompleteState;
            this.state = State.Complete;
        }

        // Reached even after the boss-death block above, so a player death in the same frame still
        // stops the player and sets CompleteState.
        if( this.Player.isDead ) {
            // 結果画面で実行
            if( this.Boss.life == 1) {
                AchievementHandler.instance.HandleAchievement_34_HadDefeatedAtLastLifeBossRemaining();
            }

            AudioManager.instance.StopMusic();

            this.UI.ShowWeaponUI( false );

            this.Player.isEnable = false;
            this.Player.StopAllAnimation();

            CurrentState = CompleteState;
            this.state = State.Complete;

        } else {
            if( !this.Player.isRecovering ) {
                // Pause画面に入る
                if( ( InputController.instance.GetKeyDown( InputController.Pause ) || InputController.instance.GetKeyDown( InputController.PauseByButton ) ) && !m_isOnExitStage ) {
                    ShowPauseMenu();
                } else if ( InputController.instance.GetKeyUp( InputController.Call ) || InputController.instance.GetKeyUp( InputController.CallByButton ) ) {
                    CallDog();
                }
            }

            this.UI.OnUpdate();
            this.UI.SetBossValue( this.Boss.life );
        }
    }


    protected virtual void CompleteState() {
        // Waits eight seconds after a boss kill and three otherwise; a player death in the fight
        // with the boss alive gives 3 seconds.
        float timer = this.Boss.isDead ? 8f : 3f;

        if( m_stateTimer < timer ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;
            // Both being dead is possible, for example when FightState saw both deaths in one
            // frame.
            if( this.Player.isDead && this.Boss.isDead ) {
                AchievementHandler.instance.HandleAchievement_33_DieWithBoss();
            }


            // A death costs one life; with lives left the stage resets at the current checkpoint
            // through FadeToResetState, StandbyState and ResetState, otherwise the scene fades to
            // a menu.
            if( this.Player.isDead ) {
                // ライフ管理
                GameDataCenter.CutLife();

                // Zero or below means no retry remains, so the stage is left for the Continue or
                // Save menu.
                if( GameDataCenter.Life <= 0 ) {
                    int gameflowState = (int)GameManager.instance.gameflowState;
                    int mysteryState = (int)GameflowState.Clear8thStage;
                    
                    // Depends on GameflowState enum order: any state at or after Clear8thStage (the
                    // fortress stages) goes to Continue, any earlier state goes to Save. The secret
                    // Prototype stage is played in Clear8thStage too and is no fortress stage.
                    if( gameflowState >= mysteryState && m_stage != StageType.Prototype ) {
                        CurrentState = FadeToContinueMenuState;
                    } else {
                        CurrentState = FadeToSaveMenuState;
                    }
                } else {
                    this.state = State.Reset;
                    CurrentState = FadeToResetState;
                }

                ////////////////////////////////////
                FadeController.instance.FadeOut();
                ////////////////////////////////////
                return;
            }

            // A replayed, already cleared stage skips the win sequence and goes through ExitState
            // to the save menu without writing clear data.
            if( this.isCurrentStageAlreadyCleared ) {
                this.Player.SetAnimatorPose( "Exit" );

                CurrentState = ExitState;
            } else {
                // A first clear plays the win music for WinState's six seconds, then ClearState
                // records the stage as cleared.
                AudioManager.instance.PlayMusic( MusicType.Win );
                AudioManager.instance.StopSound();

                this.Player.SetAnimatorPose( "Win" );

                CurrentState = WinState;
                this.state = State.Win;
            }
        }
    }

    protected virtual void WinState() {
        // Holds the Win pose for six seconds, then stops the music and switches the player to the
        // Exit pose for ClearState.
        if( m_stateTimer < 6f ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;

            AudioManager.instance.StopMusic();

            CurrentState = ClearState;
            this.state = State.Clear;

            this.Player.SetAnimatorPose( "Exit" );
        }
    }

    protected virtual void ClearState() {
        // One more second of the Exit pose passes before the clear is recorded and the fade-out to
        // the GetForceMenu scene starts.
        if( m_stateTimer < 1f ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;

            // Indexed by m_stage, so this marks the slot of the stage that was played.
            GameDataCenter.isStageClear[(int)m_stage] = true;
            // Uses the same stage index as the clear flag, so both tables are marked for the same
            // slot.
            GameDataCenter.isWeaponGet[(int)m_stage]  = true;

            FadeController.instance.FadeOut();

            // 強制物取得メニューに遷移する
            // Player_Weapon石を返してもらうメニュー
            CurrentState = FadeToGetForceMenuState;
        }
    }

    protected virtual void ExitState() {
        // Waits two seconds for the Exit pose, then cuts all sound and fades out toward the save
        // menu.
        if( m_stateTimer < 2f ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;

            AudioManager.instance.StopAllSound();

            ////////////////////////////////////
            FadeController.instance.FadeOut();
            ////////////////////////////////////
            CurrentState = FadeToSaveMenuState;
        }
    }

    /// <summary>
    /// After the death fade-out, the boss is disabled and the cycle returns to StandbyState, which
    /// leads on to ResetState.
    /// </summary>
    protected virtual void FadeToResetState() {
        if( m_stateTimer < FadeController.instance.time ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            this.Boss.isEnable = false;
            m_stateTimer = 0f;
            this.state = State.Standby;

            CurrentState = StandbyState;
        }
    }

    /// <summary>
    /// Each of these fade-to-scene states waits out the fade duration, clears PlayDataCenter and
    /// loads its target scene; the fade-out itself has to be started by the code that chose the
    /// state.
    /// </summary>
    protected virtual void FadeToGetForceMenuState() {
        if( m_stateTimer < FadeController.instance.time ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;

            PlayDataCenter.instance.ClearAll();
            SceneManager.instance.LoadLevel(SceneType.GetForceMenu);
        }
    }

    /// <summary>
    /// Same pattern with the SaveMenu scene as target, reached from a cleared replay, a pause-menu
    /// exit or a game over before the fortress stages.
    /// </summary>
    protected virtual void FadeToSaveMenuState() {
        if( m_stateTimer < FadeController.instance.time ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;
            PlayDataCenter.instance.ClearAll();
            SceneManager.instance.LoadLevel(SceneType.SaveMenu);
        }
    }

    /// <summary>
    /// Same pattern with the ContinueMenu scene as target, reached on game over in the fortress
    /// stages.
    /// </summary>
    protected virtual void FadeToContinueMenuState() {
        if( m_stateTimer < FadeController.instance.time ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;
            PlayDataCenter.instance.ClearAll();
            SceneManager.instance.LoadLevel(SceneType.ContinueMenu);
        }
    }

    /// <summary>
    /// Same pattern with the TrialMenu scene as target.
    /// </summary>
    protected virtual void FadeToTrialMenuState() {
        if( m_stateTimer < FadeController.instance.time ) {
            m_stateTimer += GameDataCenter.deltaTime;
        } else {
            m_stateTimer = 0f;
            PlayDataCenter.instance.ClearAll();
            SceneManager.instance.LoadLevel(SceneType.TrialMenu);
        }
    }

    /// <summary>
    /// Order matters: instance and the starting state are set first, and Player, UI and Boss are
    /// copied from the serialized fields before ResetPlayerAndCameraPosition uses Player; the Zon
    /// count is taken once per scene load.
    /// </summary>
    protected virtual void Initialize() {
        instance = this;
        this.isPause = false;
        this.state = State.Standby;
        CurrentState = StandbyState;


        // 現在プレイ中のステージ番号をGameDataCenterに記録から把握、そのあと各ステージテキストをロード
        GameDataCenter.lastPlayedStage = m_stage;

        this.Player           = m_player;
        // The player stays disabled until StartState, after the ready countdown.
        this.Player.isEnable = false;

        this.UI = m_ui;
        this.UI.Initialize();

        this.Boss           = m_boss;

        m_initialZonAmount = GameDataCenter.Zon;

        if( m_bossTrigger == null ) {
            // Falls back to a scene search when the inspector left this empty; ResetState later
            // calls m_bossTrigger.Reset without a further check.
            m_bossTrigger = FindObjectOfType( typeof( BossTrigger ) ) as BossTrigger;
        }

        // Transition events are wired only when a camera area manager is assigned; without it
        // areas are not cleared and respawned on camera moves.
        if( m_cameraAreaManager != null ) {
            m_cameraAreaManager.OnTransitionEnterEvent += OnTransitionEnter;
            m_cameraAreaManager.OnTransitionExitEvent  += OnTransitionExit;
        }

        // Places player and camera at the current checkpoint, Start on a fresh load, before the
        // first frame.
        ResetPlayerAndCameraPosition();

        // CheckAchievement_ArrivalBossRoom runs when the player enters the gate trigger and awards
        // up to three achievements independently: no slide since the Start reset, no enemy
        // attacked, and no item taken from an enemy drop.
        m_gateTriggerHelper.OnPlayerEnterTrigger += CheckAchievement_ArrivalBossRoom;
    }

    /// <summary>
    /// Called when a camera transition begins: clears enemies, their bullets, mechanisms, Ema, the
    /// dog and the player's bullets so nothing from the old area carries over.
    /// </summary>
    protected virtual void ResetAllInTheScene() {
        m_playDataCenter.ResetAllEnemy();
        m_playDataCenter.ResetAllEnemyBullet();
        m_playDataCenter.ResetAllMechanism();

        // trackableにデータを整理
        m_playDataCenter.ema.Reset();
        m_playDataCenter.dog.Reset();
        m_playDataCenter.RevokeAllBullet();
        m_playDataCenter.player.ResetBufferState();
    }

    /// <summary>
    /// Called when the transition ends to fill the new area; the dog is not spawned here and
    /// appears only through CallDog.
    /// </summary>
    protected virtual void SpawnAllInTheScene() {
        m_playDataCenter.SpawnAllEnemy();
        m_playDataCenter.SpawnAllMechanism();
        m_playDataCenter.ema.Spawn();
    }

    protected virtual void OnTransitionEnter() {
        this.ResetAllInTheScene();

        if( m_camera.isOnShaking ) {
            m_camera.StopShakeCamera();
        }
    }

    protected virtual void OnTransitionExit() {
        this.SpawnAllInTheScene();
    }
        
    protected virtual void ResetPlayerAndCameraPosition() {
        // Each case takes the Area matching the checkpoint, stores its player position in
        // currentPosition, resets the camera and sets facing; the position is applied to the
        // player after the switch.
        switch( this.checkpoint ) {
            case Checkpoint.Start:
                this.currentPosition = m_areaStart.playerPosition.position;

                m_cameraAreaManager.ResetStartArea( m_areaStart.cameraPosition );
                this.Player.LookToFaceRight( m_areaStart.faceRight );
            break;
            case Checkpoint.First:
                this.currentPosition = m_areaFirst.playerPosition.position;

                m_cameraAreaManager.ResetStartArea( m_areaFirst.cameraPosition );
                this.Player.LookToFaceRight( m_areaFirst.faceRight );

                break;
            case Checkpoint.Second:
                this.currentPosition = m_areaSecond.playerPosition.position;

                m_cameraAreaManager.ResetStartArea( m_areaSecond.cameraPosition );
                this.Player.LookToFaceRight( m_areaSecond.faceRight );
                break;
            case Checkpoint.Third:
                this.currentPosition = m_areaThird.playerPosition.position;
                
                m_cameraAreaManager.ResetStartArea( m_areaThird.cameraPosition );
                this.Player.LookToFaceRight( m_areaThird.faceRight );
                break;
            case Checkpoint.Gate:
                this.currentPosition = m_areaGate.playerPosition.position;
                
                m_cameraAreaManager.ResetStartArea( m_areaGate.cameraPosition );
                this.Player.LookToFaceRight( m_areaGate.faceRight );
                break;
        }
        // The Vector2 becomes a Vector3 with z set to 0 here.
        this.Player.transform.position = currentPosition;
    }

	// ポーズメニューの呼び出し
	public virtual void ShowPauseMenu()
	{
        // Toggles pause on each call: the pause sound plays either way, and the dog is reset only
        // when leaving the pause.
        AudioManager.instance.StopSound();
        AudioManager.instance.PlaySound(SoundType.UI_Pause);

        if( isPause )
        {
            m_dog.Reset();
        }
        
        this.isPause = !this.isPause;
		this.Player.isPause = this.isPause;
		// Player.isEnable is flipped rather than set, so it matches isPause only when the player
		// was enabled as the pause began.
		this.Player.isEnable = !this.Player.isEnable;
        this.Player.ResetWeaponChargeState();
        this.Player.RevokeAllBullet();
        // A time scale of 0 freezes scaled time and physics while the menu is shown; 1 restores
        // normal speed.
        Time.timeScale = this.isPause ? 0 : 1;

        this.UI.ShowMenu();
	}

    /// <summary>
    /// Toggle form: timeScale follows the new isEnable value, so a disabled player means a frozen
    /// scene and the next call undoes it.
    /// </summary>
    public void StopScreen() {
        this.Player.isEnable = !this.Player.isEnable;
        Time.timeScale = Player.isEnable ? 1f : 0f;
    }

    /// <summary>
    /// Explicit form that sets player control and time scale together, whatever their current
    /// values are.
    /// </summary>
    public void StopScreen( bool isStop ) {
        if( isStop ) {
            this.Player.isEnable = false;
            Time.timeScale = 0f;
        } else {
            this.Player.isEnable = true;
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Called when the boss intro starts: freezes the player, shows the boss UI, switches to boss
    /// music and hands the frame loop to IntroState.
    /// </summary>
    public virtual void StartBossIntroEvent() {
        this.Player.isInBossIntro = true;
        this.Player.isEnable = false;
        this.Player.StopAllAnimation();

        this.UI.ShowBossStatus( true );         // ボスuiを表示

        AudioManager.instance.StopMusic();
        AudioManager.instance.PlayMusic( MusicType.BossFightNormal );

        CurrentState = IntroState;
        this.state = State.Intro;
    }


    /// <summary>
    /// Ends the intro: FightState takes over and both player and boss are enabled in the same call.
    /// </summary>
    public virtual void EndBossIntroEvent() {
        CurrentState = FightState;
        this.state = State.Fight;
        this.Player.isInBossIntro = false;
        this.Player.isEnable    = true;
        this.Boss.isEnable       = true;
    }
    
    public void ExitStageOnPauseMenu() {

        // Leaving is refused with an error sound while the game manager reports a fortress state,
        // and likewise below for a stage never cleared.
        if( GameManager.instance.isInFortnessState ) {
            AudioManager.instance.PlaySound( SoundType.UI_Error );
            return;
        }

        // このステージが１回でもクリアしていた場合に適用
        if( isCurrentStageAlreadyCleared ) {
            // The timer is zeroed so FadeToSaveMenuState counts the full fade, and timeScale
            // returns to 1 because this runs from the pause menu, where it was set to 0.
            m_stateTimer = 0;
            CurrentState = FadeToSaveMenuState;
            Time.timeScale = 1;
            // Blocks pause input in PlayState and FightState so the menu cannot be reopened during
            // the fade-out.
            m_isOnExitStage = true;

            ////////////////////////////////////
            FadeController.instance.FadeOut();
            ////////////////////////////////////

            AudioManager.instance.PlaySound( SoundType.UI_Confirm );
            AudioManager.instance.StopMusic();
        } else {
            AudioManager.instance.PlaySound( SoundType.UI_Error );
        }

    }

    // ドッグ出力
    public void CallDog() {
        // The dog can be called only when its spawn point is within 160 units of the camera
        // horizontally: camera x 100 with spawn x 250 gives 150 and is allowed, spawn x 270 gives
        // 170 and nothing happens.
        Vector2 spawnPosition = m_player.GetDogSpawnPosition();
        float distance = Mathf.Abs( ( ( MonoBehaviour )PlayDataCenter.instance.camera ).transform.position.x - spawnPosition.x );
        bool isCanCallDog = distance < 160f ? true : false;

        if( !isCanCallDog ) {
            return;
        }

        // プレイヤーの移動範囲が水面なら
        if( m_player.CheckDogSpawnPositionOnWaterTop() ) {
            spawnPosition.y -= 6f;           // 水面より少し下にスポーンポイントを調整
            m_dog.SpawnWithBehaviour( spawnPosition, DogBehaviourType.Swiming );
        } else if( m_player.isInWater ) {
            if( m_player.isFaceRight ) {
                m_dog.SpawnWithBehaviour( new Vector2( m_player.transform.position.x + 12f, m_player.transform.position.y + 4 ), DogBehaviourType.Float );
            } else {
                m_dog.SpawnWithBehaviour( new Vector2( m_player.transform.position.x - 12f, m_player.transform.position.y + 4 ), DogBehaviourType.Float );
            }
        } else if( m_player.CheckDogSpawnPositionOnGround() ) {          // プレイヤーの移動範囲が陸地上なら
            // On ground the behaviour follows UIWeaponSwitcher.dogIndex, 0 Jump, 1 Run and 2
            // Search; any other index spawns nothing, as does a spawn point that passes none of
            // the three checks.
            switch( UIWeaponSwitcher.dogIndex ) {
            case 0:
                m_dog.SpawnWithBehaviour( spawnPosition, DogBehaviourType.Jump );
                break;
            case 1:
                m_dog.SpawnWithBehaviour( spawnPosition, DogBehaviourType.Run );
                break;
            case 2:
                m_dog.SpawnWithBehaviour( spawnPosition, DogBehaviourType.Search );
                break;
            }
        }
    }

    /// <summary>
    /// Each case stores the same value it receives, and any other value leaves checkpoint
    /// unchanged; the new checkpoint takes effect at the next ResetState.
    /// </summary>
    public virtual void SetCheckpoint( Checkpoint current ) {
        switch( current ) {
        case Checkpoint.Start:
            this.checkpoint = Checkpoint.Start;
            break;

        case Checkpoint.First:
            this.checkpoint = Checkpoint.First;
            break;

        case Checkpoint.Second:
            this.checkpoint = Checkpoint.Second;
            break;

        case Checkpoint.Third:
            this.checkpoint = Checkpoint.Third;
            break;

        case Checkpoint.Gate:
            this.checkpoint = Checkpoint.Gate;
            break;
        }
    }

    /// <summary>
    /// Maps each listed stage to the track of the same name; any other StageType leaves the stage
    /// silent, because ResetState stops all sound just before calling this.
    /// </summary>
    protected void PlayStageMusic() {
        switch( m_stage ) {
        case StageType.Prototype:
            AudioManager.instance.PlayMusic( MusicType.Prototype );
            break;

        case StageType.IceField:
            AudioManager.instance.PlayMusic( MusicType.IceField );
            break;

        case StageType.Wetland:
            AudioManager.instance.PlayMusic( MusicType.Wetland );
            break;

        case StageType.Volcano:
            AudioManager.instance.PlayMusic( MusicType.Volcano );
            break;

        case StageType.Wildness:
            AudioManager.instance.PlayMusic( MusicType.Wildness );
            break;
            
        case StageType.Temple:
            AudioManager.instance.PlayMusic( MusicType.Temple );
            break;
            
        case StageType.Canyon:
            AudioManager.instance.PlayMusic( MusicType.Canyon );
            break;

        case StageType.Cave:
            AudioManager.instance.PlayMusic( MusicType.Cave );
            break;

        case StageType.Jungle:
            AudioManager.instance.PlayMusic( MusicType.Jungle );
            break;

        case StageType.Lake:
            AudioManager.instance.PlayMusic( MusicType.Lake );
            break;

        case StageType.Desert:
            AudioManager.instance.PlayMusic( MusicType.Desert );
            break;

        case StageType.Ruins:
            AudioManager.instance.PlayMusic( MusicType.Ruins );
            break;

        case StageType.Mystery:
            AudioManager.instance.PlayMusic( MusicType.Mystery );
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Only the three recovery item types are deactivated; every other type leaves the object as it
    /// is.
    /// </summary>
    public void PutItem( ItemType type, GameObject item ) {
        switch( type ) {
        case ItemType.LittleRecover:       item.SetActive( false ); break;
        case ItemType.MoreRecover:         item.SetActive( false ); break;
        case ItemType.FullRecover:         item.SetActive( false ); break;
        default: break;
        }
    }

    protected virtual void CheckAchievement_DefeatBossWithoutGettingDamaged() {

    }

    /// <summary>
    /// 火山ステージで、ボス部屋に繋がっているCollisionに衝突時
    /// </summary>
    protected void CheckAchievement_ArrivalBossRoom() {
        // ボス部屋前の区画に移動時スライドを使わないAchievement獲得
        if (m_wasNotSlide)
        {
            // Stage2 gate achievement
            AchievementHandler.instance.HandleAchievement_19_ArrivalBossRoomWithoutUseSlide();
        }

        // ボス部屋前の区画に移動時敵を撃破してないAchievement獲得
        if( PlayDataCenter.instance.hasNotAttackEnemy ) {
            // Stage2 gate achievement
            AchievementHandler.instance.HandleAchievement_20_ArrivalBossRoomWithoutAttackAnyEnemy();
        }

        // ボス部屋前の区画に移動時取得アイテムをとってないAchievement獲得
        if( PlayDataCenter.instance.hasNotTakeItemFromEnemyDrop ) {
            // Stage2 gate achievement
            AchievementHandler.instance.HandleAchievement_21_ArrivalBossRoomWithoutTakingAnyItemFromEnemyDrop();
        }
    }
}
