/*
 * A MonoBehaviour that holds the player's attribute, color, movement and weapon sub-controllers
 * and forwards state queries and commands to them, so other code can talk to a single component.
 * Each frame, Update runs the attribute, color and camera-movement updates, then runs weapons and
 * movement only when the player is unpaused, alive and enabled. Movement also waits out any camera
 * area transition. Pause state is copied into the sub-controllers through isPause or SetPause.
 * Linecasts from m_baleSpawnTrans find a spawn point on water top or ground.
 */
using UnityEngine;

public class PlayerMainController : MonoBehaviour
{

	/// <summary>
	/// These references are assigned in the Inspector. Every forwarding member uses them without a
	/// null check, so a missing one throws NullReferenceException on the first Update.
	/// </summary>
	[SerializeField]
	[Header("Sub-Controller Object")]
	private PlayerAttribute   m_attribute		= null;
	[SerializeField]
	private PlayerColorController	  m_colorController	 = null;
	[SerializeField]
	private PlayerMovementController  m_movementController	 = null;
	[SerializeField]
	private PlayerWeaponController    m_weaponController	 = null;
	/// <summary>
	/// This is the origin of every spawn-position linecast below.
	/// </summary>
	[SerializeField]
	[Header("Reference Position")]
	private Transform			m_baleSpawnTrans	 = null;

	private bool m_isPause;


	#region Public Method

	public int life
	{
		get
		{
			return m_attribute.life;
		}
	}

	/// <summary>
	/// As an auto-property this starts false, so Update runs neither weapons nor movement until a
	/// caller sets it true.
	/// </summary>
	public bool isEnable
	{
		get;
		set;
	}

	public bool isDead
	{
		get
		{
			return m_attribute.isDead;
		}
	}

	/// <summary>
	/// True for any camera transition stage other than None. Update reads it to hold movement still
	/// while the camera moves between areas.
	/// </summary>
	public bool isInTransition
	{
		get
		{
			if( CameraAreaManager.instance.TransitionStage == TransitionStage.None )
				return false;
			else
				return true;
		}
	}

	public bool isRecovering
	{
		get
		{
			return m_attribute.isInRecovering;
		}
	}

	/// <summary>
	/// Returns transform.position as a Vector2, dropping z.
	/// </summary>
	public Vector2 bottomPosition
	{
		get
		{
			return transform.position;
		}
	}

	public Vector2 centerPosition
	{
		get
		{
			return m_movementController.centerPosition;
		}
	}
		
	public Vector2 velocity
	{
		get
		{
			return m_movementController.velocity;
		}
	}

	public float speedScale
	{
		get
		{
			return m_movementController.speedScale;
		}
		set
		{
			m_movementController.speedScale = value;
		}
	}

	public float horizontalInput
	{
		get
		{
			return m_movementController.horizontalInput;
		}
	}

	public float verticalInput
	{
		get
		{
			return m_movementController.verticalInput;
		}
	}

	public bool isOnHurt
	{
		get
		{
			return m_movementController.isOnHurt;
		}
		set
		{
			m_movementController.isOnHurt = value;
		}
	}

	public bool isOnBuffer
	{
		get
		{
			return m_movementController.isOnBuffer;
		}
		set
		{
			m_movementController.isOnBuffer = value;
		}
	}

	public bool isOnGround
	{
		get
		{
			return m_movementController.isOnGround;
		}
	}

	public bool isOnSlide
	{
		get
		{
			return m_movementController.isOnSlide;
		}
	}

	public bool isOnJump
	{
		get
		{
			return m_movementController.isOnJump;
		}
	}

	public bool isOnRun
	{
		get
		{
			return m_movementController.isOnRun;
		}
	}

	public bool isOnClimb
	{
		get
		{
			return m_movementController.isOnClimb;
		}
	}

	public bool isOnRide
	{
		get
		{
			return m_movementController.isOnRide;
		}
		set
		{
			m_movementController.isOnRide = value;
		}
	}

	public bool isOnLanding
	{
		get
		{
			return m_movementController.isOnLanding;
		}
	}

	public bool isInMechanismForce
	{
		get
		{
			return m_movementController.isInMechanismForce;
		}
		set
		{
			m_movementController.isInMechanismForce = value;
		}
	}

	public bool isInWater
	{
		get
		{
			return m_movementController.isInWater;
		}
	}

	public bool isPause
	{
		get
		{
			return m_isPause;
		}
		set
		{
			// The chained assignment writes the same value to the movement controller, the weapon
			// controller and the backing field.
			m_movementController.isPause = m_weaponController.isPause = m_isPause = value;
		}
	}

	public bool isFaceRight
	{
		get
		{
			return m_movementController.isFaceRight;
		}
	}

	public bool GetCurrentAnimatorStateInfo( string stateName )
	{
		return m_movementController.GetCurrentAnimatorStateInfo( stateName );
	}

	public bool isInBossIntro
	{
		get
		{
			return m_weaponController.isInBossIntro;
		}
		set
		{
			m_weaponController.isInBossIntro = value;
		}
	}

	public bool isShooting
	{
		get
		{
			return m_weaponController.isShooting;
		}
	}

	public bool isAnyBulletOnUse
	{
		get
		{
			return m_weaponController.isAnyBulletOnUse;
		}
	}

	public int currentWeaponAmount
	{
		get
		{
			return m_weaponController.currentBulletAmount;
		}
	}

	#endregion

	#region Private Method

	private void Awake()
	{
		
	}

	private void Update()
	{
		m_attribute.OnUpdate();
		m_colorController.OnUpdate();
		// Attribute, color and camera movement update every frame, even while paused, dead or
		// disabled.
		m_movementController.UpdateCameraMovement();

		// Weapons need the player unpaused, alive and enabled. Movement also needs no camera
		// transition, so during a transition the player can shoot but does not move.
		if( !isPause && !isDead && isEnable )
		{
			m_weaponController.OnUpdate();

			if( !isInTransition )
			{	
				m_movementController.isEnable = isEnable;
				m_movementController.OnUpdate();
			}
		}

		// This runs even while paused, dead or disabled, so clearing isEnable still reaches the
		// movement controller. During a transition, the movement controller keeps the value last
		// written.
		if( !isInTransition )
			m_movementController.isEnable = isEnable;

	}

	#endregion

	#region Public Method

	/// <summary>
	/// Unlike the isPause setter, this leaves m_movementController.isPause unchanged, so the
	/// movement controller's own pause flag can differ from isPause afterwards.
	/// </summary>
	public void SetPause(bool pause)
	{
		m_isPause = pause;
		m_weaponController.isPause = pause;
	}

	public void ResetParentToNull()
	{
		transform.parent = null;
	}

	public void SetParent( Transform newParent )
	{
		transform.parent = newParent;
	}

	/// <summary>
	/// Casts a 200-unit line straight down. A water-top hit wins over a ground hit even when the
	/// ground is closer, and with no hit the point 100 units below is returned. Example: spawn at
	/// y=50 with ground at y=-30 and no water top gives (x,-30); with nothing below it gives
	/// (x,-50).
	/// </summary>
	public Vector2 GetDogSpawnPosition()
	{
		Vector2 startPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y );
		Vector2 endPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y - 200.0f );

		// Layer values are layer indices, shifted here into single-bit masks so each cast tests
		// one layer.
		RaycastHit2D hit1 = Physics2D.Linecast( startPos , endPos , 1 << Layer.Ground );
		RaycastHit2D hit2 = Physics2D.Linecast( startPos , endPos , 1 << Layer.WaterTop );

		if( hit2 )
			return hit2.point;
		
		if( hit1 )
			return hit1.point;

		return new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y - 100 );
	}

	/// <summary>
	/// This probe reaches only 160 units, shorter than GetDogSpawnPosition's 200. Ground found 170
	/// units down still gives a position there, while this method returns false.
	/// </summary>
	public bool CheckDogSpawnPositionOnGround()
	{
		Vector2 startPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y );
		Vector2 endPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y - 160.0f );

		RaycastHit2D hit1 = Physics2D.Linecast( startPos , endPos , 1 << Layer.Ground );

		if( hit1 )
			return true;

		return false;
	}

	/// <summary>
	/// Same 160-unit downward probe, tested against the WaterTop layer only.
	/// </summary>
	public bool CheckDogSpawnPositionOnWaterTop()
	{
		Vector2 startPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y );
		Vector2 endPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y - 160.0f );
		RaycastHit2D hit2 = Physics2D.Linecast( startPos , endPos , 1 << Layer.WaterTop );

		if( hit2 )
			return true;

		return false;
	}

	/// <summary>
	/// Casts upward 60 units against the Water layer. True means a Water collider overlaps the
	/// segment from the spawn point to 60 units above it.
	/// </summary>
	public bool CheckDogSpawnPositionUnderWater()
	{
		Vector2 startPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y );
		Vector2 endPos = new Vector2( m_baleSpawnTrans.position.x , m_baleSpawnTrans.position.y + 60.0f );
		RaycastHit2D hit2 = Physics2D.Linecast( startPos , endPos , 1 << Layer.Water );

		if( hit2 )
			return true;

		return false;
	}

	public void ResetBufferState()
	{
		m_movementController.ResetBufferState();
	}

	/// <summary>
	/// These overloads forward to the matching PlayerAttribute overload, where life and death are
	/// handled.
	/// </summary>
	public void ApplyDamage( int damage )
	{
		m_attribute.ApplyDamage( damage );
	}

	public void ApplyDamage( int damage , PlayerStateType state )
	{
		m_attribute.ApplyDamage( damage , state );
	}

	public void ApplyDamage( int damage , bool showFX )
	{
		m_attribute.ApplyDamage( damage , showFX );
	}

	public void ApplyDamageWithFreeze()
	{
	}

	public void RecoverDamage( int value )
	{
		m_attribute.RecoverDamage( value );
	}

	public void RecoverDamageByZon( int value )
	{
		m_attribute.RecoverDamageByZon( value );
	}

	public void ResetWaterTimer()
	{
		 m_attribute.ResetWaterTimer();
	}

	public void LookToFaceRight(bool faceright)
	{
		m_movementController.LookToFaceRight( faceright );
	}

	public void PlayJumpAnimation()
	{
		m_movementController.PlayJumpAnimation();
	}

	public void PlayIdleAnimation( bool isTrue )
	{
		m_movementController.PlayIdleAnimation( isTrue );
	}

	public void RebindPlayerMovement()
	{
		m_movementController.RebindBuffer();
	}

	public void SetVelocity( float x, float y)
	{
		m_movementController.SetVelocity( x , y );
	}

	public void GetAirBubble()
	{
		m_movementController.GetAirBubble();
	}
		
	public void SetAnimatorPose( string pose )
	{
		m_movementController.SetAnimatorPose( pose );
	}

	public void StopAllAnimation()
	{
		m_movementController.StopAllAniamtion();
	}

	public void ApplyForce( float force , bool isForceMove )
	{
		m_movementController.ApplyForce( force , isForceMove );
	}

	public void ResetAttribute()
	{
		m_attribute.Reset();
	}

	public void ResetMovement()
	{
		m_movementController.Reset();
	}

	public void ResetColor()
	{
		m_colorController.Reset();
	}

	public void ResetWeaponChargeState()
	{
		m_weaponController.ResetWeaponChargeState();
	}

	/// <summary>
	/// Detaches from any parent first, then resets color, movement and attributes in that order.
	/// Weapon charge and pause state are not touched; ResetWeaponChargeState covers the former.
	/// </summary>
	public void ResetAllController()
	{
		transform.parent = null;

		ResetColor();
		ResetMovement();
		ResetAttribute();
	}

	public void ShowPlayer( bool isShow )
	{
		m_movementController.ShowPlayer( isShow );
	}

	/// <summary>
	/// Acts on the global WeaponDataCenter singleton rather than on this player's
	/// m_weaponController.
	/// </summary>
	public void RevokeAllBullet()
	{
		WeaponDataCenter.instance.RevokeAllBullet();
	}

	public void Initialize()
	{

	}

	#endregion
}
