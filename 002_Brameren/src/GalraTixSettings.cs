/*
 * Keeps a static Current template, set from the manager's switch-started and switch-completed
 * events. The static queries compare Current with the Menu, Game or Tutorial template held on the
 * single instance. Each query returns false while no instance exists.
 */
using GalraTix;

public class GalraTixSettings : SingleSceneSingleton<GalraTixSettings>
{
	public SceneGroupTemplate Menu;
	public SceneGroupTemplate Game;
	public SceneGroupTemplate Tutorial;

	public static SceneGroupTemplate Current { get; private set; }

	protected override void Awake()
	{
		//set initial here in case systems use it before OnSwitchComplete
		SetInstance(this);

		GalraTixManager.OnSwitchStarted += OnSwitchStarted;
		GalraTixManager.OnSwitchCompleted += OnSwitchCompleted;
	}

	protected override void OnDestroy()
	{
		// Only the registered instance clears Current, so destroying another copy leaves Current
		// intact.
		if (Exists && Instance == this)
		{
			Current = null;
		}

		base.OnDestroy();
	}

	void OnSwitchStarted(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
	{
		Current = toTemplate;
	}

	void OnSwitchCompleted(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
	{
		Current = toTemplate;
	}

	public static bool IsInTutorialGame()
	{
		if (!Exists)
		{
			return false;
		}
		return Current == Instance.Tutorial;
	}

	public static bool IsInGame()
	{
		if (!Exists)
		{
			return false;
		}
		return Current == Instance.Game;
	}

	public static bool IsInMenu()
	{
		if (!Exists)
		{
			return false;
		}
		return Current == Instance.Menu;
	}
}
