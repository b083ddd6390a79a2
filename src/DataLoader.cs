/*
 * Loads, caches and keeps alive the shared game data: store identity, data and settings assets
 * from Resources, saved user progress and the build version string. Each property loads on first
 * access and returns the cached object afterwards. A missing store or version asset is not cached,
 * so the next access tries again. Awake keeps the object across scene loads and spawns the console
 * prefab once, and OnDestroy removes that console before the base cleanup.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class DataLoader : Singleton<DataLoader>
{
	public GameObject ConsoleGUIPrefab;

	private GameObject m_console;

	private AppStore m_appStore = AppStore.NotSpecified;

	private GarlevanData m_garlevanData;

	private GameSettings m_gameSettings;

	private UserProgress m_userProgress;

	private string m_version;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (m_console == null && ConsoleGUIPrefab != null)
		{
			m_console = Instantiate(ConsoleGUIPrefab);
		}
	}

	protected override void OnDestroy()
	{
		if (m_console != null)
		{
			Destroy(m_console);
			m_console = null;
		}
		base.OnDestroy();
	}

	public AppStore AppStore
	{
		get
		{
			// iOS builds always report the Apple store. Elsewhere the store name comes from the
			// "store" text asset, and Enum.Parse throws if that text is not an AppStore member
			// name.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				m_appStore = AppStore.AppleAppStore;
			}
			else if (m_appStore == AppStore.NotSpecified)
			{
				TextAsset textAsset = Resources.Load<TextAsset>("store");
				if (textAsset == null)
				{
					return AppStore.NotSpecified;
				}
				m_appStore = (AppStore)Enum.Parse(typeof(AppStore), textAsset.text);
			}
			return m_appStore;
		}
	}

	public GarlevanData GarlevanData
	{
		get
		{
			if (m_garlevanData != null)
			{
				return m_garlevanData;
			}
			return m_garlevanData = Resources.Load<GarlevanData>("garlevandata");
		}
	}

	public GameSettings GameSettings
	{
		get
		{
			if (m_gameSettings != null)
			{
				return m_gameSettings;
			}
			return m_gameSettings = Resources.Load<GameSettings>("gamesettings");
		}
	}

	public UserProgress UserProgress
	{
		get
		{
			if (m_userProgress == null)
			{
				m_userProgress = UserProfileUtils.Load<UserProgress>("user_progress");
				// A missing section list is replaced by four sections (IDs 1 to 4) of thirty
				// levels each (IDs 1 to 30), with only level 1 of each section unlocked.
				if (m_userProgress.GameSections == null)
				{
					m_userProgress.GameSections = new System.Collections.Generic.List<GameSection>();
					for (int i = 0; i < 4; i++)
					{
						GameSection gameSection = new GameSection
						{
							ID = i + 1
						};
						gameSection.Levels = new System.Collections.Generic.List<GameLevel>();
						for (int j = 0; j < 30; j++)
						{
							gameSection.Levels.Add(new GameLevel
							{
								ID = j + 1,
								State = (j == 0),
								Time = 0,
								Turns = 0
							});
						}
						m_userProgress.GameSections.Add(gameSection);
					}
				}
			}
			return m_userProgress;
		}
	}

	public string Version
	{
		get
		{
			if (m_version == null)
			{
				TextAsset textAsset = Resources.Load<TextAsset>("version");
				if (textAsset == null)
				{
					return string.Empty;
				}
				m_version = "ver." + JsonUtility.FromJson<BuildVersion>(textAsset.text).ToString();
			}
			return m_version;
		}
	}

	public void SaveUserProgress(UserProgress progress = null)
	{
		// Passing null saves the cached progress, loading it first if nothing has been read yet.
		UserProfileUtils.Save((progress != null) ? progress : UserProgress, "user_progress");
	}
}
