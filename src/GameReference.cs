/*
 * Static lookup point for the game scene's components. One lazily created instance caches
 * components found by GameObject name. Init fills every cache in one pass, and each container
 * property refills its cache whenever it is null, which includes destroyed objects after a scene
 * reload. The controller properties are not cached: each access walks from the container field to
 * a named child and needs that field filled first.
 */
using UnityEngine;

public class GameReference {

    #region シングルトン

    private static GameReference _instance = null;

    /// <summary>
    /// Created on first access; as static state it outlives scene loads, so the cached fields can
    /// point at destroyed objects.
    /// </summary>
    private static GameReference Instance {
        get {
            if (_instance == null) {
                _instance = new GameReference();
            }

            return _instance;
        }
    }

	void Start () {
	}

    #endregion

	/// <summary>
	/// GameObject.Find matches only active objects with exactly that name. If one is missing, the
	/// GetComponent call on its null result throws.
	/// </summary>
	public static void Init () {
		Instance.gameController = GameObject.Find("GameRoot").GetComponent<GameController>();
		Instance.playerContainer = GameObject.Find("GamePlayerContainer").GetComponent<PlayerContainer>();
		Instance.bgContainer = GameObject.Find("GameBgContainer").GetComponent<BgContainer>();
		Instance.obstacleContainer = GameObject.Find("GameObstacleContainer").GetComponent<ObstacleContainer>();
		Instance.infoContainer = GameObject.Find("GameInfoContainer").GetComponent<InfoContainer>();
		Instance.colliderContainer = GameObject.Find("AreaCollider").GetComponent<ColliderContainer>();
		Instance.soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        Instance.dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
        Instance.mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
	}

	#region GameController

	private GameController gameController;

	public static GameController GameController {
		get {
			if (Instance.gameController == null) {
				Instance.gameController = GameObject.Find ("GameRoot").GetComponent<GameController> ();
			}
			return Instance.gameController;
		}
	}

	#endregion

	#region GamePlayerController

	private Transform playerTransform;
	private PlayerContainer playerContainer;
	private PlayerController playerController;

	/// <summary>
	/// Finds the player by the name Unity gives an instantiated prefab clone.
	/// </summary>
	public static Transform PlayerTransform {
		get {
			if (Instance.playerTransform == null) {
				Instance.playerTransform = GameObject.Find ("Player(Clone)").transform;
			}
			return Instance.playerTransform;
		}
	}
	public static PlayerContainer PlayerContainer {
		get {
			if (Instance.playerContainer == null) {
				Instance.playerContainer = GameObject.Find ("GamePlayerContainer").GetComponent<PlayerContainer> ();
			}
			return Instance.playerContainer;
		}
	}
	public static PlayerController PlayerController {
		get {
			// Reads the field directly, so Init or the PlayerContainer property must have run
			// first. FindChild and GetComponent run again on every access.
			return Instance.playerContainer.transform.FindChild ("_PlayerController").GetComponent<PlayerController> ();
		}
	}

	#endregion

	#region GameBgController

	private BgContainer bgContainer;
	private BgController bgController;

	public static BgContainer BgContainer {
		get {
			if (Instance.bgContainer == null) {
				Instance.bgContainer = GameObject.Find ("GameBgContainer").GetComponent<BgContainer> ();
			}
			return Instance.bgContainer;
		}
	}
	public static BgController BgController {
		get {
			// Same rule as PlayerController: it needs the bgContainer field set and searches again
			// on each access.
			return Instance.bgContainer.transform.FindChild ("_BgController").GetComponent<BgController> ();
		}
	}

	#endregion

	#region GameObstacleController

	private ObstacleContainer obstacleContainer;
	private ObstacleController obstacleController;

	public static ObstacleContainer ObstacleContainer {
		get {
			if (Instance.obstacleContainer == null) {
				Instance.obstacleContainer = GameObject.Find ("GameObstacleContainer").GetComponent<ObstacleContainer> ();
			}
			return Instance.obstacleContainer;
		}
	}
	public static ObstacleController ObstacleController {
		get {
			// Needs the obstacleContainer field set by Init or ObstacleContainer, and searches
			// again on each access.
			return Instance.obstacleContainer.transform.FindChild ("_ObstacleController").GetComponent<ObstacleController> ();
		}
	}

	#endregion

	#region GameInfoController

	private InfoContainer infoContainer;
	private InfoController infoController;

	public static InfoContainer InfoContainer {
		get {
			if (Instance.infoContainer == null) {
				Instance.infoContainer = GameObject.Find ("GameInfoContainer").GetComponent<InfoContainer> ();
			}
			return Instance.infoContainer;
		}
	}
	public static InfoController InfoController {
		get {
			// Needs the infoContainer field set by Init or InfoContainer, and searches again on
			// each access.
			return Instance.infoContainer.transform.FindChild ("_InfoController").GetComponent<InfoController> ();
		}
	}

	#endregion

	#region GameColliderController

	private ColliderContainer colliderContainer;
	private ColliderController colliderController;

	public static ColliderContainer ColliderContainer {
		get {
			if (Instance.colliderContainer == null) {
				Instance.colliderContainer = GameObject.Find ("AreaCollider").GetComponent<ColliderContainer> ();
			}
			return Instance.colliderContainer;
		}
	}
	public static ColliderController ColliderController {
		get {
			// Needs the colliderContainer field set by Init or ColliderContainer, and searches
			// again on each access.
			return Instance.colliderContainer.transform.FindChild ("_ColliderController").GetComponent<ColliderController> ();
		}
	}

	#endregion

	#region SoundController

	private SoundManager soundManager;

	public static SoundManager SoundManager {
		get {
			if (Instance.soundManager == null) {
				Instance.soundManager = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();
			}
			return Instance.soundManager;
		}
	}

	#endregion

	#region DataManager

	private DataManager dataManager;

	/// <summary>
	/// GameController.Start reads this before calling Init, which works because the lookup is lazy.
	/// </summary>
	public static DataManager DataManager {
		get {
			if (Instance.dataManager == null) {
				Instance.dataManager = GameObject.Find ("DataManager").GetComponent<DataManager> ();
			}
			return Instance.dataManager;
		}
	}

	#endregion

    #region Camera

    private Camera mainCamera;

    /// <summary>
    /// Finds the camera by its GameObject name rather than by tag.
    /// </summary>
    public static Camera Camera {
        get {
            if (Instance.mainCamera == null) {
                Instance.mainCamera = GameObject.Find ("Main Camera").GetComponent<Camera> ();
            }
            return Instance.mainCamera;
        }
    }
    #endregion
}
