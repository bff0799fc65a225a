/*
 * Keeps one persistent manager that preloads inactive copies of effect prefabs from Resources into
 * one queue per EffectType, then hands them out for playback. Awake runs Initialize, which settles
 * the singleton and fills each queue. GetEffect dequeues from the matching queue and falls back to
 * InstantiateGameObject when that queue is empty. PutEffect takes an object back, deactivates it
 * and moves it to the origin. PlayEffect and PlayNumberEffect build on GetEffect and only
 * position, flip and activate objects; returning them through PutEffect is left to the callers.
 * Every pooled object is parented under this manager, so the pools live exactly as long as it
 * does.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Must sit on a GameObject in a scene. The copy whose Awake runs first becomes instance, and later
/// copies destroy themselves, so only the surviving component holds filled queues. The pools and
/// path strings are instance fields, not static, so callers reach them only through instance.
/// </summary>
public sealed class EffectManager :MonoBehaviour
{

	/// <summary>
	/// Assigned once, by the first component to run Initialize, and never reset by this class.
	/// Callers use it as the single access point, so calls made before that Awake has run find it
	/// null.
	/// </summary>
	public static EffectManager instance;

	/// <summary>
	/// Scratch position used only inside PlayNumberEffect for two-digit values. It receives the
	/// tens digit, 4 units left of the requested point, and each two-digit call overwrites it
	/// before reading it.
	/// </summary>
	Vector2 m_doublePosition;
	/// <summary>
	/// Receives the ones digit, 4 units right of the requested point. With the field above, the two
	/// digits of a value are drawn 8 units apart, centred on the requested position.
	/// </summary>
	Vector2 m_singlePosition;

	//Queue storage for effect objects
	Queue<GameObject> destroyStandQueue = new Queue<GameObject>();
	/// <summary>
	/// These queues are the pools, one FIFO queue per EffectType. Field initializers run when the
	/// component is constructed, before Awake, so every queue exists, possibly empty, by the time
	/// Initialize, GetEffect or PutEffect touch it. Count is the number of idle instances of a
	/// type; objects that are currently handed out sit in no queue until PutEffect enqueues them
	/// again.
	/// </summary>
	Queue<GameObject> destroyStandSmallQueue = new Queue<GameObject>();
	Queue<GameObject> destroyStandHugeQueue = new Queue<GameObject>();
	Queue<GameObject> destroyIceQueue = new Queue<GameObject>();
	Queue<GameObject> destroyBurstQueue = new Queue<GameObject>();
	Queue<GameObject> destroyExplodeQueue = new Queue<GameObject>();
	Queue<GameObject> destroyBubbleQueue = new Queue<GameObject>();
	Queue<GameObject> dieQueue = new Queue<GameObject>();
	/// <summary>
	/// Declared among the first group but filled late in Initialize; declaration order and preload
	/// order have no effect on behaviour, because every pool is reached only by its EffectType
	/// case.
	/// </summary>
	Queue<GameObject> m_hitHardQueue = new Queue<GameObject>();
	Queue<GameObject> slideBubbleQueue = new Queue<GameObject>();
	Queue<GameObject> slideDustQueue = new Queue<GameObject>();
	Queue<GameObject> slideSplashQueue = new Queue<GameObject>();
	Queue<GameObject> bubbleQueue = new Queue<GameObject>();
	Queue<GameObject> waterSplashQueue = new Queue<GameObject>();
	Queue<GameObject> hitQueue = new Queue<GameObject>();
	Queue<GameObject> onFireQueue = new Queue<GameObject>();
	Queue<GameObject> onPalsyQueue = new Queue<GameObject>();
	Queue<GameObject> iceBrokenQueue = new Queue<GameObject>();
	Queue<GameObject> m_iceForstyQueue = new Queue<GameObject>();
	Queue<GameObject> m_thunderScrapQueue = new Queue<GameObject>();
	Queue<GameObject> m_headSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_littleSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_landingDustQueue = new Queue<GameObject>();
	Queue<GameObject> m_smokeQueue = new Queue<GameObject>();
	Queue<GameObject> m_runSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_runDustQueue = new Queue<GameObject>();
	Queue<GameObject> m_flammableQueue = new Queue<GameObject>();
	Queue<GameObject> m_sandSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_snowSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_dieDustQueue = new Queue<GameObject>();
	Queue<GameObject> m_magmaSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_dieSoulQueue = new Queue<GameObject>();
	Queue<GameObject> m_dieGlowRingQueue = new Queue<GameObject>();
	Queue<GameObject> m_landingSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_bloodQueue = new Queue<GameObject>();
	Queue<GameObject> m_landingBubbleQueue = new Queue<GameObject>();
	Queue<GameObject> m_disappearBubbleQueue = new Queue<GameObject>();
	Queue<GameObject> m_dashDustQueue = new Queue<GameObject>();
	Queue<GameObject> m_dulaThornBrokenQueue = new Queue<GameObject>();

	/// <summary>
	/// From here down the pools follow the same pattern. Each queue is paired with exactly one path
	/// field below and one case in each of the three switches.
	/// </summary>
	Queue<GameObject> m_landingDustSmallQueue = new Queue<GameObject>();
	Queue<GameObject> m_landingSplashSmallQueue = new Queue<GameObject>();
	Queue<GameObject> m_snowRunSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_sandDustQueue = new Queue<GameObject>();
	Queue<GameObject> m_deciduousQueue = new Queue<GameObject>();
	Queue<GameObject> m_cloudSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_chargedSplashQueue = new Queue<GameObject>();
	Queue<GameObject> m_thornBrokenQueue = new Queue<GameObject>();
	/// <summary>
	/// Ten digit pools, one per digit, so PlayNumberEffect can draw each digit from its own queue.
	/// A value such as 22 takes two objects from the same Number2 pool at once, one for each side.
	/// </summary>
	Queue<GameObject> m_number1Queue = new Queue<GameObject>();
	Queue<GameObject> m_number2Queue = new Queue<GameObject>();
	Queue<GameObject> m_number3Queue = new Queue<GameObject>();
	Queue<GameObject> m_number4Queue = new Queue<GameObject>();
	Queue<GameObject> m_number5Queue = new Queue<GameObject>();
	Queue<GameObject> m_number6Queue = new Queue<GameObject>();
	Queue<GameObject> m_number7Queue = new Queue<GameObject>();
	Queue<GameObject> m_number8Queue = new Queue<GameObject>();
	Queue<GameObject> m_number9Queue = new Queue<GameObject>();
	Queue<GameObject> m_number0Queue = new Queue<GameObject>();
	/// <summary>
	/// This pool is filled and used like the digit pools, with 20 preloaded copies, and it is
	/// reached through EffectType.OhShit in GetEffect and PutEffect.
	/// </summary>
	Queue<GameObject> m_ohShitQueue = new Queue<GameObject>();

	//effect資源路徑
	readonly string m_prefabPath_DestroyStand = "Prefabs/Effect/EffectDestroyStand";
	/// <summary>
	/// Paths are relative to a Resources folder and carry no file extension, as Resources.Load
	/// expects. Each string is read in two places: Initialize uses it for preloading, and
	/// InstantiateGameObject uses it again when a pool runs dry. Renaming or moving an asset
	/// therefore only requires changing the matching string here.
	/// </summary>
	readonly string m_prefabPath_DestroyStandSmall = "Prefabs/Effect/EffectDestroyStandSmall";
	readonly string m_prefabPath_DestroyStandHuge = "Prefabs/Effect/EffectDestroyStandHuge";
	readonly string m_prefabPath_DestroyIce = "Prefabs/Effect/EffectDestroyIce";
	readonly string m_prefabPath_DestroyBurst = "Prefabs/Effect/EffectDestroyBurst";
	readonly string m_prefabPath_DestroyExplode = "Prefabs/Effect/EffectDestroyExplode";
	readonly string m_prefabPath_DestroyBubble = "Prefabs/Effect/EffectDestroyBubble";
	readonly string m_prefabPath_Die = "Prefabs/Effect/EffectDie";
	readonly string m_prefabPath_SlideBubble = "Prefabs/Effect/EffectSlideBubble";
	readonly string m_prefabPath_SlideDust = "Prefabs/Effect/EffectSlideDust";
	readonly string m_prefabPath_SlideSplash = "Prefabs/Effect/EffectSlideSplash";
	readonly string m_prefabPath_Bubble = "Prefabs/Effect/EffectBubble";
	readonly string m_prefabPath_WaterSplash = "Prefabs/Effect/EffectWaterSplash";
	readonly string m_prefabPath_Hit = "Prefabs/Effect/EffectHit";
	readonly string m_prefabPath_OnFire = "Prefabs/Effect/EffectOnFire";
	readonly string m_prefabPath_OnPalsy = "Prefabs/Effect/EffectOnPalsy";
	readonly string m_prefabPath_IceBroken = "Prefabs/Effect/EffectIceBroken";
	readonly string m_prefabPath_IceForsty = "Prefabs/Effect/EffectIceForsty";
	readonly string m_prefabPath_ThunderScrap = "Prefabs/Effect/EffectThunderScrap";
	readonly string m_prefabPath_HeadSplash = "Prefabs/Effect/EffectHeadSplash";
	readonly string m_prefabPath_LittleSplash = "Prefabs/Effect/EffectLittleSplash";
	readonly string m_prefabPath_ChargedSplash = "Prefabs/Effect/EffectChargedSplash";
	readonly string m_prefabPath_ThornBroken = "Prefabs/Effect/EffectThornBroken";
	readonly string m_prefabPath_LandingDust = "Prefabs/Effect/EffectLandingDust";
	readonly string m_prefabPath_Smoke = "Prefabs/Effect/EffectSmoke";
	readonly string m_prefabPath_RunSplash = "Prefabs/Effect/EffectRunSplash";
	readonly string m_prefabPath_RunDust = "Prefabs/Effect/EffectRunDust";
	readonly string m_prefabPath_Flammable = "Prefabs/Effect/EffectFlammable";
	readonly string m_prefabPath_SandSplash = "Prefabs/Effect/EffectSandSplash";
	readonly string m_prefabPath_SnowSplash = "Prefabs/Effect/EffectSnowSplash";
	readonly string m_prefabPath_DieDust = "Prefabs/Effect/EffectDieDust";
	readonly string m_prefabPath_MagmaSplash = "Prefabs/Effect/EffectMagmaSplash";
	readonly string m_prefabPath_DieSoul = "Prefabs/Effect/EffectDieSoul";
	readonly string m_prefabPath_DieGlowRing = "Prefabs/Effect/EffectDieGlowRing";
	readonly string m_prefabPath_LandingSplash = "Prefabs/Effect/EffectLandingSplash";
	readonly string m_prefabPath_CloudSplash = "Prefabs/Effect/EffectCloudSplash";
	readonly string m_prefabPath_Blood = "Prefabs/Effect/EffectBlood";
	readonly string m_prefabPath_LandingBubble = "Prefabs/Effect/EffectLandingBubble";
	readonly string m_prefabPath_DisappearBubble = "Prefabs/Effect/EffectDisappearBubble";
	readonly string m_prefabPath_DashDust = "Prefabs/Effect/EffectDashDust";
	readonly string m_prefabPath_DulaThornBroken = "Prefabs/Effect/EffectDulaThornBroken";
	/// <summary>
	/// The HitHard path sits with the first group even though its preload block runs late in
	/// Initialize; the ordering has no effect.
	/// </summary>
	readonly string m_prefabPath_HitHard = "Prefabs/Effect/EffectHitHard";

	/// <summary>
	/// The second group is used like the first; in Initialize each of these gets a small pool, 5
	/// copies except SnowRunSplash with 15.
	/// </summary>
	readonly string m_prefabPath_LandingDustSmall = "Prefabs/Effect/EffectLandingDustSmall";
	readonly string m_prefabPath_LandingSplashSmall = "Prefabs/Effect/EffectLandingSplashSmall";
	readonly string m_prefabPath_SnowRunSplash = "Prefabs/Effect/EffectSnowRunSplash";
	readonly string m_prefabPath_SandDust = "Prefabs/Effect/EffectSandDust";
	readonly string m_prefabPath_Deciduous = "Prefabs/Effect/EffectDeciduous";

	/// <summary>
	/// The digit prefabs are selected through EffectType in PlayNumberEffect, not by building a
	/// path from the digit value, so each path must match its NumberN case exactly.
	/// </summary>
	readonly string m_prefabPath_Number0 = "Prefabs/Effect/EffectNumber0";
	readonly string m_prefabPath_Number1 = "Prefabs/Effect/EffectNumber1";
	readonly string m_prefabPath_Number2 = "Prefabs/Effect/EffectNumber2";
	readonly string m_prefabPath_Number3 = "Prefabs/Effect/EffectNumber3";
	readonly string m_prefabPath_Number4 = "Prefabs/Effect/EffectNumber4";
	readonly string m_prefabPath_Number5 = "Prefabs/Effect/EffectNumber5";
	readonly string m_prefabPath_Number6 = "Prefabs/Effect/EffectNumber6";
	readonly string m_prefabPath_Number7 = "Prefabs/Effect/EffectNumber7";
	readonly string m_prefabPath_Number8 = "Prefabs/Effect/EffectNumber8";
	readonly string m_prefabPath_Number9 = "Prefabs/Effect/EffectNumber9";
	readonly string m_prefabPath_OhShit = "Prefabs/Effect/EffectOhShit";

	/// <summary>
	/// Unity calls Awake once when the component is loaded, so the pools are built before this
	/// object's own Start or Update. Other scripts that read instance in their own Awake may run
	/// before this one, because Awake order across objects is not fixed here.
	/// </summary>
	void Awake()
	{
		Initialize();
	}

	void Initialize()
	{
		// The first component to get here claims the static reference and is kept across scene
		// loads. That also keeps every pooled child alive, because each copy is parented under
		// this GameObject.
		if (instance == null)
		{
			instance = this;
			// DontDestroyOnLoad acts on root GameObjects, so this component is expected to sit on
			// a root object for the pools to survive a scene change.
			DontDestroyOnLoad(this.gameObject);
		}
		else if (instance != this)
		{
			// A later copy, such as one placed in a scene that loads afterwards, removes its own
			// GameObject. Destroy takes effect at the end of the frame. The return that follows is
			// what stops the duplicate from building a second full set of pools before it
			// disappears.
			Destroy(this.gameObject);
			return;
		}

		// Each block loads one prefab and, when the asset exists, creates a fixed number of
		// inactive copies for its pool. A missing asset makes Resources.Load return null, and the
		// as-cast keeps it null, so that pool simply starts empty and GetEffect goes straight to
		// the fallback for it.
		GameObject prefab = Resources.Load(m_prefabPath_DestroyStand) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyStandQueue, prefab, 15);

		prefab = Resources.Load(m_prefabPath_DestroyStandSmall) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyStandSmallQueue, prefab, 15);

		prefab = Resources.Load(m_prefabPath_DestroyStandHuge) as GameObject;
		// Preload counts differ by type. They range from 2 (Die, Blood, ChargedSplash) up to 25
		// (Bubble), and they set how many effects of a type can be showing at once before
		// GetEffect has to create more.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyStandHugeQueue, prefab, 12);

		prefab = Resources.Load(m_prefabPath_DestroyIce) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyIceQueue, prefab, 15);

		prefab = Resources.Load(m_prefabPath_DestroyBurst) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyBurstQueue, prefab, 12);

		prefab = Resources.Load(m_prefabPath_DestroyExplode) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyExplodeQueue, prefab, 15);

		prefab = Resources.Load(m_prefabPath_DestroyBubble) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(destroyBubbleQueue, prefab, 15);

		prefab = Resources.Load(m_prefabPath_Die) as GameObject;
		// Only 2 copies are preloaded for Die. A third request while both are still out makes
		// GetEffect instantiate a new object at that moment instead of reusing one.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(dieQueue, prefab, 2);

		prefab = Resources.Load(m_prefabPath_SlideBubble) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(slideBubbleQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_SlideDust) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(slideDustQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_SlideSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(slideSplashQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_Bubble) as GameObject;
		// At 25 copies, Bubble is the largest single pool.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(bubbleQueue, prefab, 25);

		prefab = Resources.Load(m_prefabPath_WaterSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(waterSplashQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_Hit) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(hitQueue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_OnFire) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(onFireQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_OnPalsy) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(onPalsyQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_IceBroken) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(iceBrokenQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_IceForsty) as GameObject;
		// IceForsty, ThunderScrap, Hit and Flammable each start with 20 copies, the most after
		// Bubble among the non-digit effects.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_iceForstyQueue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_ThunderScrap) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_thunderScrapQueue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_HeadSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_headSplashQueue, prefab, 8);

		prefab = Resources.Load(m_prefabPath_LittleSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_littleSplashQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_LandingDust) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_landingDustQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_Smoke) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_smokeQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_RunSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_runSplashQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_RunDust) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_runDustQueue, prefab, 8);

		prefab = Resources.Load(m_prefabPath_Flammable) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_flammableQueue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_SandSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_sandSplashQueue, prefab, 12);

		prefab = Resources.Load(m_prefabPath_SnowSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_snowSplashQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_DieDust) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_dieDustQueue, prefab, 10);

		prefab = Resources.Load(m_prefabPath_MagmaSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_magmaSplashQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_DieSoul) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_dieSoulQueue, prefab, 14);

		prefab = Resources.Load(m_prefabPath_DieGlowRing) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_dieGlowRingQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_LandingSplash) as GameObject;
		// LandingSplash preloads 3 copies; the smaller LandingSplashSmall variant further down
		// preloads 5.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_landingSplashQueue, prefab, 3);

		prefab = Resources.Load(m_prefabPath_Blood) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_bloodQueue, prefab, 2);

		prefab = Resources.Load(m_prefabPath_LandingBubble) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_landingBubbleQueue, prefab, 8);

		prefab = Resources.Load(m_prefabPath_DisappearBubble) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_disappearBubbleQueue, prefab, 12);

		prefab = Resources.Load(m_prefabPath_DashDust) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_dashDustQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_DulaThornBroken) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_dulaThornBrokenQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_HitHard) as GameObject;
		// Even though the HitHard queue field is declared near the top, its pool is filled here;
		// either position works, because the field already holds an empty queue.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_hitHardQueue, prefab, 6);

		prefab = Resources.Load(m_prefabPath_LandingDustSmall) as GameObject;
		// The five blocks from here to Deciduous create 5, 5, 15, 5 and 5 copies respectively.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_landingDustSmallQueue, prefab, 5);

		prefab = Resources.Load(m_prefabPath_LandingSplashSmall) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_landingSplashSmallQueue, prefab, 5);

		prefab = Resources.Load(m_prefabPath_SnowRunSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_snowRunSplashQueue, prefab, 15);

		prefab = Resources.Load(m_prefabPath_SandDust) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_sandDustQueue, prefab, 5);

		prefab = Resources.Load(m_prefabPath_Deciduous) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_deciduousQueue, prefab, 5);

		prefab = Resources.Load(m_prefabPath_CloudSplash) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_cloudSplashQueue, prefab, 5);

		prefab = Resources.Load(m_prefabPath_ChargedSplash) as GameObject;
		// ChargedSplash starts with only 2 copies, so it falls back to instantiation sooner than
		// most types when several play at once.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_chargedSplashQueue, prefab, 2);

		prefab = Resources.Load(m_prefabPath_ThornBroken) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_thornBrokenQueue, prefab, 5);

		prefab = Resources.Load(m_prefabPath_Number0) as GameObject;
		// Each digit gets 20 copies. When all 58 prefabs load, startup creates 456 objects for the
		// effect pools and 220 for the ten digits and OhShit, 676 in total, all done inside this
		// single Awake.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number0Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number1) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number1Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number2) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number2Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number3) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number3Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number4) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number4Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number5) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number5Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number6) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number6Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number7) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number7Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number8) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number8Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_Number9) as GameObject;
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_number9Queue, prefab, 20);

		prefab = Resources.Load(m_prefabPath_OhShit) as GameObject;
		// This is the last preload; after it, every pool with an existing prefab holds its full
		// starting count of inactive objects.
		if (prefab != null)
			InstantiateGameObjectAndStoreToQueue(m_ohShitQueue, prefab, 20);
	}

	/// <summary>
	/// Instantiates the game object and store to queue.
	/// </summary>
	/// <param name="targetQueueList">Target queue list.</param>
	/// <param name="prefab">Prefab.</param>
	/// <param name="amount">Amount.</param>
	void InstantiateGameObjectAndStoreToQueue(Queue<GameObject> targetQueueList, GameObject prefab, int amount)
	{
		// Fills one pool with copies of a loaded prefab. An amount of zero or less leaves the loop
		// body unrun and the queue unchanged. Each copy is enqueued, parented and deactivated in
		// the same iteration, so the queue only ever holds objects that have already been
		// prepared.
		GameObject tempObj;
		for (int i = 0; i < amount; i++)
		{
			// Instantiate with no parent argument creates the copy at the scene root, with the
			// prefab's stored position and rotation and its active state; the parenting and
			// deactivation below then adjust it.
			tempObj = Instantiate(prefab) as GameObject;
			targetQueueList.Enqueue(tempObj);
			// Parenting under the manager ties the copy's lifetime to it, so the copy survives
			// scene loads and is destroyed along with the manager. Assigning transform.parent
			// keeps the copy's world position rather than its local one.
			tempObj.transform.parent = transform;
			// Deactivated so the copy neither renders nor runs its components until PlayEffect
			// activates it.
			tempObj.SetActive(false);
		}
	}

	/// <summary>
	/// Instantiates the game object .
	/// </summary>
	/// <returns>The game object.</returns>
	/// <param name="effectType">Effecttype.</param>
	GameObject InstantiateGameObject(EffectType effectType)
	{
		// Builds one extra object when a type's pool is empty. It loads the prefab again from its
		// path, instantiates it and parents it under the manager. Unlike preloaded copies, the
		// result is neither deactivated nor enqueued. It joins its pool only when a caller passes
		// it to PutEffect, so each fallback grows that pool by one from then on.
		GameObject tempObj = null;
		GameObject refObj = null;
		// The switch only chooses the path. Adding an EffectType means adding a case here, one in
		// GetEffect and one in PutEffect, plus a preload block in Initialize if the type should
		// start with idle copies.
		switch (effectType)
		{
			case EffectType.DestroyStand:
				refObj = Resources.Load(m_prefabPath_DestroyStand) as GameObject;
				break;
			case EffectType.DestroyStandSmall:
				refObj = Resources.Load(m_prefabPath_DestroyStandSmall) as GameObject;
				break;
			case EffectType.DestroyStandHuge:
				refObj = Resources.Load(m_prefabPath_DestroyStandHuge) as GameObject;
				break;
			case EffectType.DestroyIce:
				refObj = Resources.Load(m_prefabPath_DestroyIce) as GameObject;
				break;
			case EffectType.DestroyBurst:
				refObj = Resources.Load(m_prefabPath_DestroyBurst) as GameObject;
				break;
			case EffectType.DestroyExplode:
				refObj = Resources.Load(m_prefabPath_DestroyExplode) as GameObject;
				break;
			case EffectType.DestroyBubble:
				refObj = Resources.Load(m_prefabPath_DestroyBubble) as GameObject;
				break;
			case EffectType.Die:
				refObj = Resources.Load(m_prefabPath_Die) as GameObject;
				break;
			case EffectType.SlideBubble:
				refObj = Resources.Load(m_prefabPath_SlideBubble) as GameObject;
				break;
			case EffectType.SlideDust:
				refObj = Resources.Load(m_prefabPath_SlideDust) as GameObject;
				break;
			case EffectType.SlideSplash:
				refObj = Resources.Load(m_prefabPath_SlideSplash) as GameObject;
				break;
			case EffectType.Bubble:
				refObj = Resources.Load(m_prefabPath_Bubble) as GameObject;
				break;
			case EffectType.WaterSplash:
				refObj = Resources.Load(m_prefabPath_WaterSplash) as GameObject;
				break;
			case EffectType.Hit:
				refObj = Resources.Load(m_prefabPath_Hit) as GameObject;
				break;
			case EffectType.OnFire:
				refObj = Resources.Load(m_prefabPath_OnFire) as GameObject;
				break;
			case EffectType.OnPalsy:
				refObj = Resources.Load(m_prefabPath_OnPalsy) as GameObject;
				break;
			case EffectType.IceBroken:
				refObj = Resources.Load(m_prefabPath_IceBroken) as GameObject;
				break;
			case EffectType.IceForsty:
				refObj = Resources.Load(m_prefabPath_IceForsty) as GameObject;
				break;
			case EffectType.ThunderScrap:
				refObj = Resources.Load(m_prefabPath_ThunderScrap) as GameObject;
				break;
			case EffectType.HeadSplash:
				refObj = Resources.Load(m_prefabPath_HeadSplash) as GameObject;
				break;
			case EffectType.LittleSplash:
				refObj = Resources.Load(m_prefabPath_LittleSplash) as GameObject;
				break;
			case EffectType.LandingDust:
				refObj = Resources.Load(m_prefabPath_LandingDust) as GameObject;
				break;
			case EffectType.Smoke:
				refObj = Resources.Load(m_prefabPath_Smoke) as GameObject;
				break;
			case EffectType.RunSplash:
				refObj = Resources.Load(m_prefabPath_RunSplash) as GameObject;
				break;
			case EffectType.RunDust:
				refObj = Resources.Load(m_prefabPath_RunDust) as GameObject;
				break;
			case EffectType.Flammable:
				refObj = Resources.Load(m_prefabPath_Flammable) as GameObject;
				break;
			case EffectType.SandSplash:
				refObj = Resources.Load(m_prefabPath_SandSplash) as GameObject;
				break;
			case EffectType.SnowSplash:
				refObj = Resources.Load(m_prefabPath_SnowSplash) as GameObject;
				break;
			case EffectType.DieDust:
				refObj = Resources.Load(m_prefabPath_DieDust) as GameObject;
				break;
			case EffectType.MagmaSplash:
				refObj = Resources.Load(m_prefabPath_MagmaSplash) as GameObject;
				break;
			case EffectType.DieSoul:
				refObj = Resources.Load(m_prefabPath_DieSoul) as GameObject;
				break;
			case EffectType.DieGlowRing:
				refObj = Resources.Load(m_prefabPath_DieGlowRing) as GameObject;
				break;
			case EffectType.LandingSplash:
				refObj = Resources.Load(m_prefabPath_LandingSplash) as GameObject;
				break;
			case EffectType.ChargedSplash:
				refObj = Resources.Load(m_prefabPath_ChargedSplash) as GameObject;
				break;
			case EffectType.Blood:
				refObj = Resources.Load(m_prefabPath_Blood) as GameObject;
				break;
			case EffectType.LandingBubble:
				refObj = Resources.Load(m_prefabPath_LandingBubble) as GameObject;
				break;
			case EffectType.DisappearBubble:
				refObj = Resources.Load(m_prefabPath_DisappearBubble) as GameObject;
				break;
			case EffectType.DashDust:
				refObj = Resources.Load(m_prefabPath_DashDust) as GameObject;
				break;
			case EffectType.DulaThornBroken:
				refObj = Resources.Load(m_prefabPath_DulaThornBroken) as GameObject;
				break;
			case EffectType.HitHard:
				refObj = Resources.Load(m_prefabPath_HitHard) as GameObject;
				break;
			case EffectType.LandingDustSmall:
				refObj = Resources.Load(m_prefabPath_LandingDustSmall) as GameObject;
				break;
			case EffectType.LandingSplashSmall:
				refObj = Resources.Load(m_prefabPath_LandingSplashSmall) as GameObject;
				break;
			case EffectType.SnowRunSplash:
				refObj = Resources.Load(m_prefabPath_SnowRunSplash) as GameObject;
				break;
			case EffectType.SandDust:
				refObj = Resources.Load(m_prefabPath_SandDust) as GameObject;
				break;
			case EffectType.Deciduous:
				refObj = Resources.Load(m_prefabPath_Deciduous) as GameObject;
				break;
			case EffectType.ThornBroken:
				refObj = Resources.Load(m_prefabPath_ThornBroken) as GameObject;
				break;
			case EffectType.CloudSplash:
				refObj = Resources.Load(m_prefabPath_CloudSplash) as GameObject;
				break;
			case EffectType.Number0:
				refObj = Resources.Load(m_prefabPath_Number0) as GameObject;
				break;
			case EffectType.Number1:
				refObj = Resources.Load(m_prefabPath_Number1) as GameObject;
				break;
			case EffectType.Number2:
				refObj = Resources.Load(m_prefabPath_Number2) as GameObject;
				break;
			case EffectType.Number3:
				refObj = Resources.Load(m_prefabPath_Number3) as GameObject;
				break;
			case EffectType.Number4:
				refObj = Resources.Load(m_prefabPath_Number4) as GameObject;
				break;
			case EffectType.Number5:
				refObj = Resources.Load(m_prefabPath_Number5) as GameObject;
				break;
			case EffectType.Number6:
				refObj = Resources.Load(m_prefabPath_Number6) as GameObject;
				break;
			case EffectType.Number7:
				refObj = Resources.Load(m_prefabPath_Number7) as GameObject;
				break;
			case EffectType.Number8:
				refObj = Resources.Load(m_prefabPath_Number8) as GameObject;
				break;
			case EffectType.Number9:
				refObj = Resources.Load(m_prefabPath_Number9) as GameObject;
				break;
			case EffectType.OhShit:
				refObj = Resources.Load(m_prefabPath_OhShit) as GameObject;
				break;
		}
		// The new copy starts at the prefab's stored position and rotation, and keeps the active
		// state the prefab was saved with. PlayEffect then overwrites the position.
		tempObj = Instantiate(refObj) as GameObject;
		// Parented under the manager in the same way as the preloaded copies, so objects created
		// here also survive scene loads and are later returned to the same pools.
		tempObj.transform.parent = transform;

		// The caller receives the new object directly; nothing here records it, so only the caller
		// can hand it back through PutEffect.
		return tempObj;
	}

	/// <summary>
	/// Gets the effect from its queue, if no object available, instantiate one
	/// </summary>
	/// <returns>The effect.</returns>
	/// <param name="effectType"></param>
	public GameObject GetEffect(EffectType effectType)
	{
		// As long as the prefab loads, the caller gets an object either way. A dequeued object is
		// still inactive and sits wherever PutEffect or preloading left it, at the origin.
		// Positioning and activating it are up to the caller, as PlayEffect does.
		GameObject effectObject = null;

		switch (effectType)
		{
			// Queues hand out the instance that has been idle longest, so repeated plays cycle
			// through every copy of a type instead of reusing the most recently returned one.
			case EffectType.DestroyStand:
				// Count is checked before Dequeue because Dequeue on an empty Queue throws
				// InvalidOperationException. When the count is zero, the object stays null and the
				// request falls through to instantiation.
				if (destroyStandQueue.Count > 0)
					effectObject = destroyStandQueue.Dequeue();
				break;
			case EffectType.DestroyStandSmall:
				if (destroyStandSmallQueue.Count > 0)
					effectObject = destroyStandSmallQueue.Dequeue();
				break;
			// The order of cases differs from Initialize and PutEffect, with DestroyIce ahead of
			// DestroyStandHuge here. A switch matches on value, so case order has no effect.
			case EffectType.DestroyIce:
				if (destroyIceQueue.Count > 0)
					effectObject = destroyIceQueue.Dequeue();
				break;
			case EffectType.DestroyStandHuge:
				if (destroyStandHugeQueue.Count > 0)
					effectObject = destroyStandHugeQueue.Dequeue();
				break;
			case EffectType.DestroyBurst:
				if (destroyBurstQueue.Count > 0)
					effectObject = destroyBurstQueue.Dequeue();
				break;
			case EffectType.DestroyExplode:
				if (destroyExplodeQueue.Count > 0)
					effectObject = destroyExplodeQueue.Dequeue();
				break;
			case EffectType.DestroyBubble:
				if (destroyBubbleQueue.Count > 0)
					effectObject = destroyBubbleQueue.Dequeue();
				break;
			case EffectType.Die:
				// With the preload of 2, the first two Die requests are served from the pool, and
				// the third, if neither copy has been returned, goes to InstantiateGameObject.
				if (dieQueue.Count > 0)
					effectObject = dieQueue.Dequeue();
				break;
			case EffectType.SlideBubble:
				if (slideBubbleQueue.Count > 0)
					effectObject = slideBubbleQueue.Dequeue();
				break;
			case EffectType.SlideDust:
				if (slideDustQueue.Count > 0)
					effectObject = slideDustQueue.Dequeue();
				break;
			case EffectType.SlideSplash:
				if (slideSplashQueue.Count > 0)
					effectObject = slideSplashQueue.Dequeue();
				break;
			case EffectType.Bubble:
				if (bubbleQueue.Count > 0)
					effectObject = bubbleQueue.Dequeue();
				break;
			case EffectType.WaterSplash:
				if (waterSplashQueue.Count > 0)
					effectObject = waterSplashQueue.Dequeue();
				break;
			case EffectType.Hit:
				if (hitQueue.Count > 0)
					effectObject = hitQueue.Dequeue();
				break;
			case EffectType.OnFire:
				if (onFireQueue.Count > 0)
					effectObject = onFireQueue.Dequeue();
				break;
			case EffectType.OnPalsy:
				if (onPalsyQueue.Count > 0)
					effectObject = onPalsyQueue.Dequeue();
				break;
			case EffectType.IceBroken:
				if (iceBrokenQueue.Count > 0)
					effectObject = iceBrokenQueue.Dequeue();
				break;
			case EffectType.IceForsty:
				if (m_iceForstyQueue.Count > 0)
					effectObject = m_iceForstyQueue.Dequeue();
				break;
			case EffectType.ThunderScrap:
				if (m_thunderScrapQueue.Count > 0)
					effectObject = m_thunderScrapQueue.Dequeue();
				break;
			case EffectType.HeadSplash:
				if (m_headSplashQueue.Count > 0)
					effectObject = m_headSplashQueue.Dequeue();
				break;
			case EffectType.LittleSplash:
				if (m_littleSplashQueue.Count > 0)
					effectObject = m_littleSplashQueue.Dequeue();
				break;
			case EffectType.LandingDust:
				if (m_landingDustQueue.Count > 0)
					effectObject = m_landingDustQueue.Dequeue();
				break;
			case EffectType.Smoke:
				if (m_smokeQueue.Count > 0)
					effectObject = m_smokeQueue.Dequeue();
				break;
			case EffectType.RunSplash:
				if (m_runSplashQueue.Count > 0)
					effectObject = m_runSplashQueue.Dequeue();
				break;
			case EffectType.RunDust:
				if (m_runDustQueue.Count > 0)
					effectObject = m_runDustQueue.Dequeue();
				break;
			case EffectType.Flammable:
				if (m_flammableQueue.Count > 0)
					effectObject = m_flammableQueue.Dequeue();
				break;
			case EffectType.SandSplash:
				if (m_sandSplashQueue.Count > 0)
					effectObject = m_sandSplashQueue.Dequeue();
				break;
			case EffectType.SnowSplash:
				if (m_snowSplashQueue.Count > 0)
					effectObject = m_snowSplashQueue.Dequeue();
				break;
			// ChargedSplash sits among the early cases here but near the end in
			// InstantiateGameObject; only the value being matched matters.
			case EffectType.ChargedSplash:
				if (m_chargedSplashQueue.Count > 0)
					effectObject = m_chargedSplashQueue.Dequeue();
				break;
			case EffectType.DieDust:
				if (m_dieDustQueue.Count > 0)
					effectObject = m_dieDustQueue.Dequeue();
				break;
			case EffectType.MagmaSplash:
				if (m_magmaSplashQueue.Count > 0)
					effectObject = m_magmaSplashQueue.Dequeue();
				break;
			case EffectType.DieSoul:
				if (m_dieSoulQueue.Count > 0)
					effectObject = m_dieSoulQueue.Dequeue();
				break;
			case EffectType.DieGlowRing:
				if (m_dieGlowRingQueue.Count > 0)
					effectObject = m_dieGlowRingQueue.Dequeue();
				break;
			case EffectType.LandingSplash:
				if (m_landingSplashQueue.Count > 0)
					effectObject = m_landingSplashQueue.Dequeue();
				break;
			case EffectType.Blood:
				if (m_bloodQueue.Count > 0)
					effectObject = m_bloodQueue.Dequeue();
				break;
			case EffectType.LandingBubble:
				if (m_landingBubbleQueue.Count > 0)
					effectObject = m_landingBubbleQueue.Dequeue();
				break;
			case EffectType.DisappearBubble:
				if (m_disappearBubbleQueue.Count > 0)
					effectObject = m_disappearBubbleQueue.Dequeue();
				break;
			case EffectType.DashDust:
				if (m_dashDustQueue.Count > 0)
					effectObject = m_dashDustQueue.Dequeue();
				break;
			case EffectType.DulaThornBroken:
				if (m_dulaThornBrokenQueue.Count > 0)
					effectObject = m_dulaThornBrokenQueue.Dequeue();
				break;
			case EffectType.HitHard:
				if (m_hitHardQueue.Count > 0)
					effectObject = m_hitHardQueue.Dequeue();
				break;
			case EffectType.LandingDustSmall:
				if (m_landingDustSmallQueue.Count > 0)
					effectObject = m_landingDustSmallQueue.Dequeue();
				break;
			case EffectType.LandingSplashSmall:
				if (m_landingSplashSmallQueue.Count > 0)
					effectObject = m_landingSplashSmallQueue.Dequeue();
				break;
			case EffectType.SnowRunSplash:
				if (m_snowRunSplashQueue.Count > 0)
					effectObject = m_snowRunSplashQueue.Dequeue();
				break;
			case EffectType.SandDust:
				if (m_sandDustQueue.Count > 0)
					effectObject = m_sandDustQueue.Dequeue();
				break;
			case EffectType.Deciduous:
				if (m_deciduousQueue.Count > 0)
					effectObject = m_deciduousQueue.Dequeue();
				break;
			case EffectType.ThornBroken:
				if (m_thornBrokenQueue.Count > 0)
					effectObject = m_thornBrokenQueue.Dequeue();
				break;
			case EffectType.CloudSplash:
				if (m_cloudSplashQueue.Count > 0)
					effectObject = m_cloudSplashQueue.Dequeue();
				break;
			case EffectType.Number0:
				// Digit pools are served the same way as the other pools. For a two-digit value,
				// PlayNumberEffect makes two separate calls here, one for each digit.
				if (m_number0Queue.Count > 0)
					effectObject = m_number0Queue.Dequeue();
				break;
			case EffectType.Number1:
				if (m_number1Queue.Count > 0)
					effectObject = m_number1Queue.Dequeue();
				break;
			case EffectType.Number2:
				if (m_number2Queue.Count > 0)
					effectObject = m_number2Queue.Dequeue();
				break;
			case EffectType.Number3:
				if (m_number3Queue.Count > 0)
					effectObject = m_number3Queue.Dequeue();
				break;
			case EffectType.Number4:
				if (m_number4Queue.Count > 0)
					effectObject = m_number4Queue.Dequeue();
				break;
			case EffectType.Number5:
				if (m_number5Queue.Count > 0)
					effectObject = m_number5Queue.Dequeue();
				break;
			case EffectType.Number6:
				if (m_number6Queue.Count > 0)
					effectObject = m_number6Queue.Dequeue();
				break;
			case EffectType.Number7:
				if (m_number7Queue.Count > 0)
					effectObject = m_number7Queue.Dequeue();
				break;
			case EffectType.Number8:
				if (m_number8Queue.Count > 0)
					effectObject = m_number8Queue.Dequeue();
				break;
			case EffectType.Number9:
				if (m_number9Queue.Count > 0)
					effectObject = m_number9Queue.Dequeue();
				break;
			case EffectType.OhShit:
				// OhShit is drawn from its own pool of 20 preloaded copies.
				if (m_ohShitQueue.Count > 0)
					effectObject = m_ohShitQueue.Dequeue();
				break;
			default:
				// A type with no case here leaves the object null, which sends it to
				// InstantiateGameObject as well.
				effectObject = null;
				break;
		}

		// A non-null value here means the object came from a pool. Reaching the fallback means
		// either that type's queue was empty or the type has no case in the switch above.
		if (effectObject != null)
			return effectObject;

		//if effect is null, create new one
		return InstantiateGameObject(effectType);
	}

	/// <summary>
	/// Puts the effect in its right queue according to the effecttype given
	/// </summary>
	/// <param name="effectObject"></param>
	/// <param name="effectType"></param>
	public void PutEffect(GameObject effectObject, EffectType effectType)
	{
		// The object is filed only by the effectType argument, not by the prefab it was made from.
		// Passing another type places it in that type's pool, and GetEffect will later hand it out
		// as that type. Each call enqueues once, so an object passed twice sits in the queue twice
		// and can be given to two callers.
		switch (effectType)
		{
			case EffectType.DestroyStand:
				// Returned objects join the back of the queue, behind any copies that have been
				// idle longer.
				destroyStandQueue.Enqueue(effectObject);
				break;
			case EffectType.DestroyStandSmall:
				destroyStandSmallQueue.Enqueue(effectObject);
				break;
			case EffectType.DestroyIce:
				destroyIceQueue.Enqueue(effectObject);
				break;
			case EffectType.DestroyStandHuge:
				destroyStandHugeQueue.Enqueue(effectObject);
				break;
			case EffectType.DestroyBurst:
				destroyBurstQueue.Enqueue(effectObject);
				break;
			case EffectType.DestroyExplode:
				destroyExplodeQueue.Enqueue(effectObject);
				break;
			case EffectType.DestroyBubble:
				destroyBubbleQueue.Enqueue(effectObject);
				break;
			case EffectType.Die:
				dieQueue.Enqueue(effectObject);
				break;
			case EffectType.SlideBubble:
				slideBubbleQueue.Enqueue(effectObject);
				break;
			case EffectType.SlideDust:
				slideDustQueue.Enqueue(effectObject);
				break;
			case EffectType.SlideSplash:
				slideSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.Bubble:
				bubbleQueue.Enqueue(effectObject);
				break;
			case EffectType.WaterSplash:
				waterSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.Hit:
				hitQueue.Enqueue(effectObject);
				break;
			case EffectType.OnFire:
				onFireQueue.Enqueue(effectObject);
				break;
			case EffectType.OnPalsy:
				onPalsyQueue.Enqueue(effectObject);
				break;
			case EffectType.IceBroken:
				iceBrokenQueue.Enqueue(effectObject);
				break;
			case EffectType.IceForsty:
				m_iceForstyQueue.Enqueue(effectObject);
				break;
			case EffectType.ThunderScrap:
				m_thunderScrapQueue.Enqueue(effectObject);
				break;
			case EffectType.HeadSplash:
				m_headSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.LittleSplash:
				m_littleSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.ChargedSplash:
				// ChargedSplash returns to its pool of 2 here, making that copy available to the
				// next ChargedSplash request.
				m_chargedSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.LandingDust:
				m_landingDustQueue.Enqueue(effectObject);
				break;
			case EffectType.Smoke:
				m_smokeQueue.Enqueue(effectObject);
				break;
			case EffectType.RunSplash:
				m_runSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.RunDust:
				m_runDustQueue.Enqueue(effectObject);
				break;
			case EffectType.Flammable:
				m_flammableQueue.Enqueue(effectObject);
				break;
			case EffectType.SandSplash:
				m_sandSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.SnowSplash:
				m_snowSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.DieDust:
				m_dieDustQueue.Enqueue(effectObject);
				break;
			case EffectType.MagmaSplash:
				m_magmaSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.DieSoul:
				m_dieSoulQueue.Enqueue(effectObject);
				break;
			case EffectType.DieGlowRing:
				m_dieGlowRingQueue.Enqueue(effectObject);
				break;
			case EffectType.LandingSplash:
				m_landingSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.Blood:
				m_bloodQueue.Enqueue(effectObject);
				break;
			case EffectType.LandingBubble:
				m_landingBubbleQueue.Enqueue(effectObject);
				break;
			case EffectType.DisappearBubble:
				m_disappearBubbleQueue.Enqueue(effectObject);
				break;
			case EffectType.DashDust:
				m_dashDustQueue.Enqueue(effectObject);
				break;
			case EffectType.DulaThornBroken:
				m_dulaThornBrokenQueue.Enqueue(effectObject);
				break;
			case EffectType.ThornBroken:
				m_thornBrokenQueue.Enqueue(effectObject);
				break;
			case EffectType.HitHard:
				m_hitHardQueue.Enqueue(effectObject);
				break;
			case EffectType.LandingDustSmall:
				m_landingDustSmallQueue.Enqueue(effectObject);
				break;
			case EffectType.LandingSplashSmall:
				m_landingSplashSmallQueue.Enqueue(effectObject);
				break;
			case EffectType.SnowRunSplash:
				m_snowRunSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.SandDust:
				m_sandDustQueue.Enqueue(effectObject);
				break;
			case EffectType.Deciduous:
				m_deciduousQueue.Enqueue(effectObject);
				break;
			case EffectType.CloudSplash:
				m_cloudSplashQueue.Enqueue(effectObject);
				break;
			case EffectType.Number0:
				// Digit objects drawn by PlayNumberEffect come back one at a time, each to the
				// pool of its own digit.
				m_number0Queue.Enqueue(effectObject);
				break;
			case EffectType.Number1:
				m_number1Queue.Enqueue(effectObject);
				break;
			case EffectType.Number2:
				m_number2Queue.Enqueue(effectObject);
				break;
			case EffectType.Number3:
				m_number3Queue.Enqueue(effectObject);
				break;
			case EffectType.Number4:
				m_number4Queue.Enqueue(effectObject);
				break;
			case EffectType.Number5:
				m_number5Queue.Enqueue(effectObject);
				break;
			case EffectType.Number6:
				m_number6Queue.Enqueue(effectObject);
				break;
			case EffectType.Number7:
				m_number7Queue.Enqueue(effectObject);
				break;
			case EffectType.Number8:
				m_number8Queue.Enqueue(effectObject);
				break;
			case EffectType.Number9:
				m_number9Queue.Enqueue(effectObject);
				break;
			case EffectType.OhShit:
				// This is the last case; a type not listed in this switch is not enqueued, but the
				// reset below still runs on the object.
				m_ohShitQueue.Enqueue(effectObject);
				break;
		}

		//set object arrtibutes back to queue, waiting next for call
		effectObject.transform.position = Vector2.zero;
		// Only position and active state are reset. Scale, rotation and parent stay as the last
		// use left them, so a mirror set by the faceRight overload of PlayEffect remains on the
		// object until that overload runs on it again. The reset above reads
		// effectObject.transform, so the object passed in must not be null.
		effectObject.SetActive(false);
	}

	/// <summary>
	/// Plays the effect according to its effecttype an position.
	/// </summary>
	/// <param name="effectType">Effecttype.</param>
	/// <param name="position">Position.</param>
	public void PlayEffect(EffectType effectType, Vector2 position)
	{
		// The position is set before activation, so components that run in OnEnable already see
		// the target point rather than the origin left by PutEffect.
		GameObject effectObject = GetEffect(effectType);
		if (effectObject != null)
		{
			// The Vector2 converts implicitly to a Vector3 with z of 0, so effects played here
			// always sit on the z = 0 plane.
			effectObject.transform.position = position;
			effectObject.SetActive(true);
		}
	}

	/// <summary>
	/// Plays the effect.
	/// </summary>
	/// <param name="effectType">Effecttype.</param>
	/// <param name="position">Position.</param>
	/// <param name="faceRight">If set to <c>true</c> faceright.</param>
	public void PlayEffect(EffectType effectType, Vector2 position, bool faceRight)
	{
		// Works like the two-argument version and then sets a horizontal mirror. The scale is
		// applied after SetActive, so OnEnable on the object runs before the flip takes effect.
		GameObject effectObject = GetEffect(effectType);
		effectObject.transform.position = position;
		effectObject.SetActive(true);

		// Scale x of 1 keeps the prefab's own facing and -1 mirrors it, together with every child.
		// The whole scale is replaced, so any other scale saved on the prefab is lost once this
		// overload has run on that object.
		if (faceRight)
			effectObject.transform.localScale = new Vector2(1, 1);
		else
			effectObject.transform.localScale = new Vector2(-1, 1);
	}

	/// <summary>
	/// Plays the number effect.
	/// </summary>
	/// <param name="number">Number.</param>
	/// <param name="position">Position.</param>
	public void PlayNumberEffect(int number, Vector2 position)
	{
		// Shows a value as one or two digit effects: 0 to 9 as one digit at position, 10 to 28 as
		// two digits side by side. Any other value matches no case and shows nothing. Negatives
		// take this first branch but fail every case, and 29 or more takes the second branch and
		// also finds no case.
		if (number < 10)
		{
			// A single digit is drawn at the unshifted position, so it appears centred where a
			// two-digit value would be.
			switch (number)
			{
				case 0:
					PlayEffect(EffectType.Number0, position);
					break;
				case 1:
					PlayEffect(EffectType.Number1, position);
					break;
				case 2:
					PlayEffect(EffectType.Number2, position);
					break;
				case 3:
					PlayEffect(EffectType.Number3, position);
					break;
				case 4:
					PlayEffect(EffectType.Number4, position);
					break;
				case 5:
					PlayEffect(EffectType.Number5, position);
					break;
				case 6:
					PlayEffect(EffectType.Number6, position);
					break;
				case 7:
					PlayEffect(EffectType.Number7, position);
					break;
				case 8:
					PlayEffect(EffectType.Number8, position);
					break;
				case 9:
					PlayEffect(EffectType.Number9, position);
					break;
			}
		}
		else
		{
			// The tens digit goes 4 units left of the point and the ones digit 4 units right, with
			// y unchanged. For example, 23 at (100, 50) draws Number2 at (96, 50) and Number3 at
			// (104, 50).
			m_doublePosition = new Vector2(position.x - 4, position.y);
			m_singlePosition = new Vector2(position.x + 4, position.y);
			// Each case spells out its two digits rather than computing number / 10 and number %
			// 10, so supporting a higher value means adding its case here.
			switch (number)
			{
				// Values 10 through 19 all put Number1 on the left, so one such value draws two
				// objects from the Number1 pool when it is 11.
				case 10:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number0, m_singlePosition);
					break;
				case 11:
					PlayEffect(EffectType.Number1, m_doublePosition);
					// 11 uses two Number1 objects at once, one at each position; both come from
					// the same queue.
					PlayEffect(EffectType.Number1, m_singlePosition);
					break;
				case 12:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number2, m_singlePosition);
					break;
				case 13:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number3, m_singlePosition);
					break;
				case 14:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number4, m_singlePosition);
					break;
				case 15:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number5, m_singlePosition);
					break;
				case 16:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number6, m_singlePosition);
					break;
				case 17:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number7, m_singlePosition);
					break;
				case 18:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number8, m_singlePosition);
					break;
				case 19:
					PlayEffect(EffectType.Number1, m_doublePosition);
					PlayEffect(EffectType.Number9, m_singlePosition);
					break;
				// Values 20 through 28 put Number2 on the left; 28 is the highest value that has a
				// case.
				case 20:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number0, m_singlePosition);
					break;
				case 21:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number1, m_singlePosition);
					break;
				case 22:
					PlayEffect(EffectType.Number2, m_doublePosition);
					// 22 takes two copies from the Number2 pool in one call. The 20 preloaded
					// copies per digit let many such values show at once before the fallback
					// instantiates more.
					PlayEffect(EffectType.Number2, m_singlePosition);
					break;
				case 23:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number3, m_singlePosition);
					break;
				case 24:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number4, m_singlePosition);
					break;
				case 25:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number5, m_singlePosition);
					break;
				case 26:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number6, m_singlePosition);
					break;
				case 27:
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number7, m_singlePosition);
					break;
				case 28:
					// The last value handled draws Number2 for the tens and Number8 for the ones,
					// each from its own pool.
					PlayEffect(EffectType.Number2, m_doublePosition);
					PlayEffect(EffectType.Number8, m_singlePosition);
					break;
			}
		}
	}
}
