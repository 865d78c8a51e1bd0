using UnityEngine;

/// <summary>
/// Starts the program: kept with the Audio Manager across scenes (a second one destroys itself),
/// it loads the settings and saves, starts the plug-ins, builds the pools once and opens the menu.
/// </summary>
public class MainManager : MonoBehaviour
{
	public static bool isJoystickConnected = false;
	
	private static MainManager instance;
	
	public Texture2D defaultAvatarTexture;
	
	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(GameObject.Find("Audio Manager"));
		
		Globals.InitializeSettings();
		Globals.AdjustGraphicsQuality();
		Globals.ApplyImmersiveMode();
		
		TPAdmobManager.Init();
		TPChartboostManager.Init();
		TPVungleManager.Init();
		TPIAPManager.Init();
		TPFacebookManager.Init();
		TPGameServicesManager.AuthenticateGooglePlay();
		
		TPAdmobManager.RequestInterstitial(false);
		TPChartboostManager.CacheInterstitial();
		
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			if (behaviour is IPoolManager)
				(behaviour as IPoolManager).InitializePool();
		}
	}
	
	void Start()
	{
		if (instance == this)
			Utility.LoadScene("menuScene", true);
	}
	
	void Update()
	{
		isJoystickConnected = Input.GetJoystickNames().Length > 0;
	}
}
