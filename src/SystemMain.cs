using UnityEngine;

/// <summary>
/// Persists across levels and carries PostGameState to the end screen.
/// </summary>
public class SystemMain : Singleton<SystemMain> {
	CameraMain				m_camera;
	public PostGame.ePostGameState PostGameState;

	public static CameraMain GetCamera() {
		// Looks the camera up again when the reference is null, such as after a scene change.
		if (Instance.m_camera == null) {
			Instance.m_camera = FindObjectOfType(typeof(CameraMain)) as CameraMain;
		}
		return Instance.m_camera;
	}

	public void Reset() {
	}

	void Awake() {
		if (Instance != null && Instance != this) {
			//remove this game object from the game so we don't get the control system twice (in the 2 levels)
			Destroy(this.gameObject);
			return;
		}
		//make sure this is never destroyed until the game ends
		DontDestroyOnLoad(this);

		OnGameStart();

		//Since we only load one main level, we need to do this manually
		OnLevelLoad(Application.loadedLevel);
	}

	/// <summary>
	/// Refreshes the camera for each scene loaded after the first.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		if (Instance != null && Instance != this) {
			//another game control object trying to start orphaned!
			//don't destroy it as that will stuff up the entity references
			return;
		}
		OnLevelLoad(Application.loadedLevel);
	}

	void Update() {

	}

	void OnGameStart() {
		Debug.Log("OnGameStart()");
	}
	
	void OnLevelLoad(int levelId) {
		Debug.Log("OnLevelLoad() " + levelId );

		// Would like to move this out, but it's not efficient to call FindObjectOfType all the time.(it only works on Awake())
		// So we have to call it at the right time
		m_camera = FindObjectOfType(typeof(CameraMain)) as CameraMain;
	}
}
