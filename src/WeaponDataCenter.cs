/*
 * Keeps one persistent pool of bullet objects per weapon type: a normal queue and a single-bullet
 * charged queue for each element, and one queue for Stand. The first instance to wake becomes the
 * static instance, fills every queue by instantiating prefabs under its own transform, and loads
 * BulletSettings from Resources; any later copy destroys its GameObject. GetBullet takes a bullet
 * from the matching queue and lowers that weapon's BulletAttribute.count by a cost from
 * GetWeaponEnergyExpend, while PutBullet queues a bullet again and deactivates it. m_bulletList
 * records every pooled bullet so RevokeAllBullet can call back the active ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponDataCenter : MonoBehaviour
{
	/// <summary>
	/// Per-weapon state that this class reads and writes: count is lowered by GetBullet and set to
	/// 32 by ResetBulletAmount, isUsing is written by isAnyBulletOnUse, and the expend values price
	/// shots when bullet settings are off.
	/// </summary>
	[Header("Bullet Attribute")]
	public BulletAttribute standAttribute;
	public BulletAttribute iceAttribute;
	public BulletAttribute acidAttribute;
	public BulletAttribute flameAttribute;
	public BulletAttribute stormAttribute;
	public BulletAttribute thunderAttribute;
	public BulletAttribute earthAttribute;
	public BulletAttribute soundwaveAttribute;
	public BulletAttribute lightAttribute;
	
	/// <summary>
	/// Each prefab is expected to carry a Bullet component, because
	/// InstantiateGameObjectAndStoreToQueue queues whatever GetComponent&lt;Bullet&gt; returns;
	/// each charged prefab is instantiated once.
	/// </summary>
	[Header("Bullet Prefabs")]
	[SerializeField]
	private GameObject m_standPrefab;
	[SerializeField]
	private GameObject m_icePrefab;
	[SerializeField]
	private GameObject m_iceChargedPrefab;
	[SerializeField]
	private GameObject m_acidPrefab;
	[SerializeField]
	private GameObject m_acidChargedPrefab;
	[SerializeField]
	private GameObject m_flamePrefab;
	[SerializeField]
	private GameObject m_flameChargedPrefab;
	[SerializeField]
	private GameObject m_stormPrefab;
	[SerializeField]
	private GameObject m_stormChargedPrefab;
	[SerializeField]
	private GameObject m_thunderPrefab;
	[SerializeField]
	private GameObject m_thunderChargedPrefab;
	[SerializeField]
	private GameObject m_earthPrefab;
	[SerializeField]
	private GameObject m_earthChargedPrefab;
	[SerializeField]
	private GameObject m_soundwavePrefab;
	[SerializeField]
	private GameObject m_soundwaveChargedPrefab;
	[SerializeField]
	private GameObject m_lightPrefab;
	[SerializeField]
	private GameObject m_lightChargedPrefab;
	
	/// <summary>
	/// Sizes of the normal pools. Initialize uses them to build the queues and isAnyBulletOnUse
	/// compares queue counts against them, so changing one after Initialize means that count can no
	/// longer match.
	/// </summary>
	[Header("Basic Parameter")]
	[SerializeField]
	private int m_standAmount = 3;
	[SerializeField]
	private int m_iceAmount = 2;
	[SerializeField]
	private int m_acidAmount = 2;
	[SerializeField]
	private int m_flameAmount = 2;
	[SerializeField]
	private int m_stormAmount = 1;
	[SerializeField]
	private int m_thunderAmount = 2;
	[SerializeField]
	private int m_earthAmount = 1;
	[SerializeField]
	private int m_soundwaveAmount = 2;
	[SerializeField]
	private int m_lightAmount = 1;

	[HideInInspector]
	public GameObject fakePlayerGameObject;
	
	/// <summary>
	/// Every bullet created by InstantiateGameObjectAndStoreToQueue, whether queued or out, plus
	/// any entries assigned in the Inspector; RevokeAllBullet walks this list.
	/// </summary>
	[Header("All Bullet List")]
	[SerializeField]
	private List<Bullet> m_bulletList = new List<Bullet>();

	/// <summary>
	/// Idle bullets for each weapon and charge state. GetBullet dequeues and PutBullet enqueues, so
	/// a count below its configured size means some bullets are out of the pool.
	/// </summary>
	private Queue<Bullet> m_standQueue = new Queue<Bullet>();
	private Queue<Bullet> m_iceQueue = new Queue<Bullet>();
	private Queue<Bullet> m_iceChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_acidQueue = new Queue<Bullet>();
	private Queue<Bullet> m_acidChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_flameQueue = new Queue<Bullet>();
	private Queue<Bullet> m_flameChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_stormQueue = new Queue<Bullet>();
	private Queue<Bullet> m_stormChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_thunderQueue = new Queue<Bullet>();
	private Queue<Bullet> m_thunderChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_earthQueue = new Queue<Bullet>();
	private Queue<Bullet> m_earthChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_soundwaveQueue = new Queue<Bullet>();
	private Queue<Bullet> m_soundwaveChargedQueue = new Queue<Bullet>();
	private Queue<Bullet> m_lightQueue = new Queue<Bullet>();
	private Queue<Bullet> m_lightChargedQueue = new Queue<Bullet>();
	/// <summary>
	/// Loaded at the end of Initialize; GetWeaponEnergyExpend reads it whenever
	/// GameDataCenter.isUseBulletSettings is true.
	/// </summary>
	private BulletSettings m_bulletSettings;
	/// <summary>
	/// Cost computed by the latest GetBullet call, exposed through currentWeaponEnergyExpend.
	/// </summary>
	private int m_currentWeaponEnergyExpend;

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so every caller shares one pool.
	/// </summary>
	public static WeaponDataCenter instance;

	private void Awake()
	{
		// Only the first instance builds the pools, and Initialize runs before DontDestroyOnLoad,
		// so the bullets parented to this object survive scene loads with it.
		if (instance == null)
		{
			instance = this;
			Initialize();
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			// A second WeaponDataCenter, such as one placed in a scene that is loaded again,
			// removes its whole GameObject, children included.
			Destroy(gameObject);
		}
		
	}

	/// <summary>
	/// Number of idle bullets of the requested kind. Stand and any type not listed fall to the
	/// standard queue, which has no charged variant, so chargestate is ignored for them.
	/// </summary>
	public int GetCurrentWeaponQueueCount(WeaponType weapontype, WeaponChargeState chargestate)
	{
		switch (weapontype) {
			case WeaponType.Ice:
				return chargestate == WeaponChargeState.Charged ? m_iceChargedQueue.Count : m_iceQueue.Count;
			case WeaponType.Acid:
				return chargestate == WeaponChargeState.Charged ? m_acidChargedQueue.Count : m_acidQueue.Count;
			case WeaponType.Flame:
				return chargestate == WeaponChargeState.Charged ? m_flameChargedQueue.Count : m_flameQueue.Count;
			case WeaponType.Storm:
				return chargestate == WeaponChargeState.Charged ? m_stormChargedQueue.Count : m_stormQueue.Count;
			case WeaponType.Thunder:
				return chargestate == WeaponChargeState.Charged ? m_thunderChargedQueue.Count : m_thunderQueue.Count;
			case WeaponType.Earth:
				return chargestate == WeaponChargeState.Charged ? m_earthChargedQueue.Count : m_earthQueue.Count;
			case WeaponType.Soundwave:
				return chargestate == WeaponChargeState.Charged ? m_soundwaveChargedQueue.Count : m_soundwaveQueue.Count;
			case WeaponType.Light:
				return chargestate == WeaponChargeState.Charged ? m_lightChargedQueue.Count : m_lightQueue.Count;
			default:
				return m_standQueue.Count;
		}
	}

	/// <summary>
	/// True as soon as any element's charged queue is empty; since Initialize puts exactly one
	/// bullet in each charged queue, an empty one means that bullet is out.
	/// </summary>
	public bool isAnyChargeBulletOnUse
	{
		get
		{
			if (m_iceChargedQueue.Count == 0 ||
			   m_acidChargedQueue.Count == 0 ||
			   m_flameChargedQueue.Count == 0 ||
			   m_stormChargedQueue.Count == 0 ||
			   m_thunderChargedQueue.Count == 0 ||
			   m_earthChargedQueue.Count == 0 ||
			   m_soundwaveChargedQueue.Count == 0 ||
			   m_lightChargedQueue.Count == 0)
			{
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Decides whether any bullet of the given weapon is out, stores the answer in that attribute's
	/// isUsing and returns it. A weapon counts as idle only when its normal queue holds exactly the
	/// configured amount and its charged queue holds its one bullet; for ice with amount 2, counts
	/// 2 and 1 give false, counts 1 and 1 give true.
	/// </summary>
	public bool isAnyBulletOnUse(WeaponType weaponType)
	{
		switch (weaponType) {
			case WeaponType.Ice:
				if (m_iceQueue.Count == m_iceAmount && m_iceChargedQueue.Count == 1)
				{
					// The assignment is also the returned value, so isUsing and the result always
					// agree.
					return iceAttribute.isUsing = false;
				}
				else
				{
					return iceAttribute.isUsing = true;
				}
			case WeaponType.Acid:
				if (m_acidQueue.Count == m_acidAmount && m_acidChargedQueue.Count == 1)
				{
					return acidAttribute.isUsing = false;
				}
				else
				{
					return acidAttribute.isUsing = true;
				}
			case WeaponType.Flame:
				if (m_flameQueue.Count == m_flameAmount && m_flameChargedQueue.Count == 1)
				{
					return flameAttribute.isUsing = false;
				}
				else
				{
					return flameAttribute.isUsing = true;
				}
			case WeaponType.Storm:
				if (m_stormQueue.Count == m_stormAmount && m_stormChargedQueue.Count == 1)
				{
					return stormAttribute.isUsing = false;
				}
				else
				{
					return stormAttribute.isUsing = true;
				}
			case WeaponType.Thunder:
				if (m_thunderQueue.Count == m_thunderAmount && m_thunderChargedQueue.Count == 1)
				{
					return thunderAttribute.isUsing = false;
				}
				else
				{
					return thunderAttribute.isUsing = true;
				}
			case WeaponType.Earth:
				if (m_earthQueue.Count == m_earthAmount && m_earthChargedQueue.Count == 1)
				{
					return earthAttribute.isUsing = false;
				}
				else
				{
					return earthAttribute.isUsing = true;
				}
			case WeaponType.Soundwave:
				if (m_soundwaveQueue.Count == m_soundwaveAmount && m_soundwaveChargedQueue.Count == 1)
				{
					return soundwaveAttribute.isUsing = false;
				}
				else
				{
					return soundwaveAttribute.isUsing = true;
				}
			case WeaponType.Light:
				if (m_lightQueue.Count == m_lightAmount && m_lightChargedQueue.Count == 1)
				{
					return lightAttribute.isUsing = false;
				}
				else
				{
					return lightAttribute.isUsing = true;
				}
			default:
				// Stand and any unlisted type have no charged queue, so only the normal count is
				// compared.
				if (m_standQueue.Count == m_standAmount)
				{
					return standAttribute.isUsing = false;
				}
				else
				{
					return standAttribute.isUsing = true;
				}	
		}
	}

	public int currentWeaponEnergyExpend
	{
		get { return m_currentWeaponEnergyExpend; }
	}

	/// <summary>
	/// Remaining count for a weapon; unlisted types map to the standard attribute as in the other
	/// lookups.
	/// </summary>
	public int GetCurrentBulletAttributeCount(WeaponType weapontype)
	{
		switch (weapontype) {
			case WeaponType.Ice:
				return iceAttribute.count;
			case WeaponType.Acid:
				return acidAttribute.count;
			case WeaponType.Flame:
				return flameAttribute.count;
			case WeaponType.Storm:
				return stormAttribute.count;
			case WeaponType.Thunder:
				return thunderAttribute.count;
			case WeaponType.Earth:
				return earthAttribute.count;
			case WeaponType.Soundwave:
				return soundwaveAttribute.count;
			case WeaponType.Light:
				return lightAttribute.count;
			default:
				return standAttribute.count;
		}
	}

	/// <summary>
	/// Returns an idle bullet or null. A bullet is taken only when its queue is non-empty and the
	/// attribute count is above zero, and the count then drops by the cost, floored at zero: count
	/// 5 with cost 2 leaves 3, count 1 with cost 2 leaves 0 and the next call returns null. Nothing
	/// here activates the returned bullet.
	/// </summary>
	public Bullet GetBullet(WeaponType weapontype, WeaponChargeState chargestate)
	{
		Bullet bullet = null;
		// Stored before the checks, so currentWeaponEnergyExpend holds this request's cost even
		// when null is returned.
		m_currentWeaponEnergyExpend = GetWeaponEnergyExpend(weapontype, chargestate);
		switch (weapontype) {
			case WeaponType.Ice:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_iceChargedQueue.Count > 0 && iceAttribute.count > 0)
					{
						iceAttribute.count = CalculateBulletAmount(iceAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_iceChargedQueue.Dequeue();
					}
				}
				else 
				{
					if (m_iceQueue.Count > 0 && iceAttribute.count > 0)
					{
						iceAttribute.count = CalculateBulletAmount(iceAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_iceQueue.Dequeue();
					}
				}
				
				break;

			case WeaponType.Acid:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_acidChargedQueue.Count > 0 && acidAttribute.count > 0)
					{
						acidAttribute.count = CalculateBulletAmount(acidAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_acidChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_acidQueue.Count > 0 && acidAttribute.count > 0)
					{
						acidAttribute.count = CalculateBulletAmount(acidAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_acidQueue.Dequeue();
					}
				}
				
				break;

			case WeaponType.Flame:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_flameChargedQueue.Count > 0 && flameAttribute.count > 0)
					{
						flameAttribute.count = CalculateBulletAmount(flameAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_flameChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_flameQueue.Count > 0 && flameAttribute.count > 0)
					{
						flameAttribute.count = CalculateBulletAmount(flameAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_flameQueue.Dequeue();
					}
				}
				
				break;

			case WeaponType.Storm:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_stormChargedQueue.Count > 0 && stormAttribute.count > 0)
					{
						stormAttribute.count = CalculateBulletAmount(stormAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_stormChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_stormQueue.Count > 0 && stormAttribute.count > 0)
					{
						stormAttribute.count = CalculateBulletAmount(stormAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_stormQueue.Dequeue();
					}
				}
				
				break;

			case WeaponType.Thunder:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_thunderChargedQueue.Count > 0 && thunderAttribute.count > 0)
					{
						thunderAttribute.count = CalculateBulletAmount(thunderAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_thunderChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_thunderQueue.Count > 0 && thunderAttribute.count > 0)
					{
						thunderAttribute.count = CalculateBulletAmount(thunderAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_thunderQueue.Dequeue();
					}
				}
				
				break;

			case WeaponType.Earth:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_earthChargedQueue.Count > 0 && earthAttribute.count > 0)
					{
						earthAttribute.count = CalculateBulletAmount(earthAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_earthChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_earthQueue.Count > 0 && earthAttribute.count > 0)
					{
						earthAttribute.count = CalculateBulletAmount(earthAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_earthQueue.Dequeue();
					}
				}

				break;

			case WeaponType.Soundwave:
				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_soundwaveChargedQueue.Count > 0 && soundwaveAttribute.count > 0)
					{
						soundwaveAttribute.count = CalculateBulletAmount(soundwaveAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_soundwaveChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_soundwaveQueue.Count > 0 && soundwaveAttribute.count > 0)
					{
						soundwaveAttribute.count = CalculateBulletAmount(soundwaveAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_soundwaveQueue.Dequeue();
					}
				}

				break;

			case WeaponType.Light:

				if (chargestate == WeaponChargeState.Charged)
				{
					if (m_lightChargedQueue.Count > 0 && lightAttribute.count > 0)
					{
						lightAttribute.count = CalculateBulletAmount(lightAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_lightChargedQueue.Dequeue();
					}
				}
				else
				{
					if (m_lightQueue.Count > 0 && lightAttribute.count > 0)
					{
						lightAttribute.count = CalculateBulletAmount(lightAttribute.count, m_currentWeaponEnergyExpend);
						bullet = m_lightQueue.Dequeue();
					}
				}
				break;

			// Stand is an explicit case here, unlike the other lookups, so a type outside these
			// cases returns null instead of a standard bullet.
			case WeaponType.Stand:
				if (m_standQueue.Count > 0 && standAttribute.count > 0)
				{
					standAttribute.count = CalculateBulletAmount(standAttribute.count, m_currentWeaponEnergyExpend);
					bullet = m_standQueue.Dequeue();
				}
				break;
		}
        
        return bullet;
	}

	/// <summary>
	/// Queues a bullet by weapontype and ischarged, then deactivates it. Nothing checks the
	/// bullet's real kind, so returning it under another kind shifts the counts that
	/// isAnyBulletOnUse and GetCurrentWeaponQueueCount report, and returning the same bullet twice
	/// queues it twice. A type outside these cases is only deactivated.
	/// </summary>
	public void PutBullet(Bullet bullet, WeaponType weapontype, bool ischarged)
	{
		switch (weapontype) {
			case WeaponType.Ice:
				if (ischarged)
				{
					m_iceChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_iceQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Acid:
				if (ischarged)
				{
					m_acidChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_acidQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Flame:
				if (ischarged)
				{
					m_flameChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_flameQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Storm:
				if (ischarged)
				{
					m_stormChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_stormQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Thunder:
				if (ischarged)
				{
					m_thunderChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_thunderQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Earth:
				if (ischarged)
				{
					m_earthChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_earthQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Soundwave:
				if (ischarged)
				{
					m_soundwaveChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_soundwaveQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Light:
				if (ischarged)
				{
					m_lightChargedQueue.Enqueue (bullet);
				}
				else
				{
					m_lightQueue.Enqueue (bullet);
				}
				break;

			case WeaponType.Stand:
				m_standQueue.Enqueue(bullet);
				break;
		}

		bullet.gameObject.SetActive (false);
	}

	/// <summary>
	/// Cost of one shot of the given kind. Unlimited energy returns 0, so GetBullet still hands out
	/// bullets but leaves counts unchanged. Otherwise values come from the BulletSettings asset
	/// when isUseBulletSettings is on, else from this component's attributes; unlisted types use
	/// the standard entries, and Stand can be priced as charged here although it has no charged
	/// queue.
	/// </summary>
	public int GetWeaponEnergyExpend(WeaponType type, WeaponChargeState state)
	{
		if (GameDataCenter.isUnlimitedForceEnergy)
		{
			return 0;
		}
		int expend;
		// This branch dereferences m_bulletSettings, so it depends on Initialize having loaded the
		// asset.
		if (GameDataCenter.isUseBulletSettings)
		{
			switch (type)
			{
				case WeaponType.Ice:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.ice.chargedExpend : m_bulletSettings.ice.unchargeExpend;
					break;
				case WeaponType.Acid:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.acid.chargedExpend : m_bulletSettings.acid.unchargeExpend;
					break;
				case WeaponType.Flame:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.flame.chargedExpend : m_bulletSettings.flame.unchargeExpend;
					break;
				case WeaponType.Storm:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.storm.chargedExpend : m_bulletSettings.storm.unchargeExpend;
					break;
				case WeaponType.Thunder:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.thunder.chargedExpend : m_bulletSettings.thunder.unchargeExpend;
					break;
				case WeaponType.Earth:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.earth.chargedExpend : m_bulletSettings.earth.unchargeExpend;
					break;
				case WeaponType.Soundwave:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.soundwave.chargedExpend : m_bulletSettings.soundwave.unchargeExpend;
					break;
				case WeaponType.Light:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.light.chargedExpend : m_bulletSettings.light.unchargeExpend;
					break;
				default:
					expend = state == WeaponChargeState.Charged ? m_bulletSettings.stand.chargedExpend : m_bulletSettings.stand.unchargeExpend;
					break;	
			}	
		}
		else
		{
			switch (type)
			{
				case WeaponType.Ice:
					expend = state == WeaponChargeState.Charged ? iceAttribute.chargedExpend : iceAttribute.unchargeExpend;
					break;
				case WeaponType.Acid:
					expend = state == WeaponChargeState.Charged ? acidAttribute.chargedExpend : acidAttribute.unchargeExpend;
					break;
				case WeaponType.Flame:
					expend = state == WeaponChargeState.Charged ? flameAttribute.chargedExpend : flameAttribute.unchargeExpend;
					break;
				case WeaponType.Storm:
					expend = state == WeaponChargeState.Charged ? stormAttribute.chargedExpend : stormAttribute.unchargeExpend;
					break;
				case WeaponType.Thunder:
					expend = state == WeaponChargeState.Charged ? thunderAttribute.chargedExpend : thunderAttribute.unchargeExpend;
					break;
				case WeaponType.Earth:
					expend = state == WeaponChargeState.Charged ? earthAttribute.chargedExpend : earthAttribute.unchargeExpend;
					break;
				case WeaponType.Soundwave:
					expend = state == WeaponChargeState.Charged ? soundwaveAttribute.chargedExpend : soundwaveAttribute.unchargeExpend;
					break;
				case WeaponType.Light:
					expend = state == WeaponChargeState.Charged ? lightAttribute.chargedExpend : lightAttribute.unchargeExpend;
					break;
				default:
					expend = state == WeaponChargeState.Charged ? standAttribute.chargedExpend : standAttribute.unchargeExpend;
					break;
			}	
		}
		

		return expend;
	}

	/// <summary>
	/// Subtracts the cost and clamps at zero so counts never go negative: 32 and 3 give 29, 2 and 3
	/// give 0. A negative cost would raise the count.
	/// </summary>
	private int CalculateBulletAmount(int target, int expend)
	{
		int result = target - expend;
		result = result < 0 ? 0 : result;
		return result;
	}

	
	/// <summary>
	/// Sets every weapon's count back to 32 without touching the pools or the expend values.
	/// </summary>
	public void ResetBulletAmount()
	{
		standAttribute.count = 32;
		iceAttribute.count = 32;
		acidAttribute.count = 32;
		flameAttribute.count = 32;
		stormAttribute.count = 32;
		thunderAttribute.count = 32;
		earthAttribute.count = 32;
		soundwaveAttribute.count = 32;
		lightAttribute.count = 32;
	}

	/// <summary>
	/// Passes one update to each attribute's OnUpdate; nothing in this class calls it, so the
	/// caller decides how often it runs.
	/// </summary>
	public void UpdateAllBulletAttribute()
	{
		standAttribute.OnUpdate();
		iceAttribute.OnUpdate();
		acidAttribute.OnUpdate();
		flameAttribute.OnUpdate();
		stormAttribute.OnUpdate();
		thunderAttribute.OnUpdate();
		earthAttribute.OnUpdate();
		soundwaveAttribute.OnUpdate();
		lightAttribute.OnUpdate();
	}
	
	/// <summary>
	/// Builds every pool under this transform: the configured amount of normal bullets per weapon
	/// and one charged bullet per element, with no charged pool for Stand. It is public and runs
	/// from Awake; a second call adds more bullets to each queue and to m_bulletList without
	/// clearing the first set.
	/// </summary>
	public void Initialize()
	{
		Transform t = transform;
		InstantiateGameObjectAndStoreToQueue(m_standQueue, m_standPrefab, m_standAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_iceQueue, m_icePrefab, m_iceAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_acidQueue, m_acidPrefab, m_acidAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_flameQueue, m_flamePrefab, m_flameAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_stormQueue, m_stormPrefab, m_stormAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_thunderQueue, m_thunderPrefab, m_thunderAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_earthQueue, m_earthPrefab, m_earthAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_soundwaveQueue, m_soundwavePrefab, m_soundwaveAmount, t);
		InstantiateGameObjectAndStoreToQueue(m_lightQueue, m_lightPrefab, m_lightAmount, t);
		
		// Exactly one charged bullet per element, which isAnyBulletOnUse and
		// isAnyChargeBulletOnUse assume when they compare charged counts with 1 and 0.
		InstantiateGameObjectAndStoreToQueue(m_iceChargedQueue, m_iceChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_acidChargedQueue, m_acidChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_flameChargedQueue, m_flameChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_stormChargedQueue, m_stormChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_thunderChargedQueue, m_thunderChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_earthChargedQueue, m_earthChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_soundwaveChargedQueue, m_soundwaveChargedPrefab, 1, t);
		InstantiateGameObjectAndStoreToQueue(m_lightChargedQueue, m_lightChargedPrefab, 1, t);
		
		// The as-cast leaves m_bulletSettings null if the asset is missing or of another type.
		m_bulletSettings = Resources.Load( "Datas/BulletSettings" , typeof(BulletSettings) ) as BulletSettings;
	}
	
	/// <summary>
	/// Calls Bullet.PutBullet on each pooled bullet that is active in the hierarchy and skips
	/// inactive ones, which PutBullet in this class leaves deactivated.
	/// </summary>
	public void RevokeAllBullet()
	{
		for (int i = 0; i < m_bulletList.Count; i++)
		{
			if (m_bulletList[i].gameObject.activeInHierarchy)
			{
				m_bulletList[i].PutBullet ();
			}
		}
	}
	
	/// <summary>
	/// Creates amount copies of prefab, queues each one's Bullet component, records it in
	/// m_bulletList and parents it to parent; zero or a negative amount creates nothing. Parenting
	/// under this object, which is kept by DontDestroyOnLoad, keeps the pooled bullets across scene
	/// loads.
	/// </summary>
	private void InstantiateGameObjectAndStoreToQueue(Queue<Bullet> targetQueueList, GameObject prefab, int amount, Transform parent)
	{
		for (int i = 0; i < amount; i++)
		{
			var o = Instantiate (prefab) as GameObject;
			var bullet = o.GetComponent<Bullet> ();
			targetQueueList.Enqueue (bullet);
			m_bulletList.Add (bullet);
			o.transform.parent = parent;
		}
	}
	
}
