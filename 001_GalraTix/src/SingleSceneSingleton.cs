using UnityEngine;

/// <summary>
/// This is basically the Singleton Globally however it also destroys when a new scene is loaded or destroyed
/// Please call SetInstance(this) in Awake() if you are implementing this singleton!
/// 
/// Proper Format for implementing a SingleSceneSingleton!
///  public static T Data { get { return instance.data; } }
///  <br/>EXAMPLE: <br/>
///
/// [SerializeField] TSettings settings;                         ||| settings = Instance.data; (example of why you would need to include Awake() in your class)
/// public static StyleManager Instance { get; private set; }    ||| instance = (T)((object)this);
/// public static T settings { get { return instance.data; } }   ||| instance = (T)((object)this) <-- required
/// 
/// </summary>
public abstract class SingleSceneSingleton<T> : MonoBehaviour where T : SingleSceneSingleton<T>
{
	/// <summary>
	/// Static fields exist once per closed type, so each T has its own instance and flag.
	/// </summary>
	private static T instance;
	private static bool exists = false;
	private static WaitUntil waitUntil;

	// All singletons derived from SingleSceneSingleton will have
	// an awake function they must define
	protected abstract void Awake();

	/// <summary>
	/// Creates a static reference to this class (be mindful of where you call this!),
	/// this is a required function found within awake
	/// 
	/// EXAMPLE: instance = (T)((object)this);
	/// </summary>
	protected void SetInstance(T owner)
	{
		instance = owner;
		exists = instance != null;
	}

	/// <summary>
	/// The universal static reference we're looking for
	/// </summary>
	public static T Instance
	{
		get
		{
			// Outside play mode this returns null with no warning.
			if (!exists && Application.isPlaying)
			{
				Debug.LogWarning("SingleSceneSingleton::Instance is not set! Did you implement the SetSingleton function properly? It is called in Awake()");
			}
			return instance;
		}
	}

	/// <summary>
	/// Whether or not this object has assigned to its static yet
	/// </summary>
	public static bool Exists
	{
		get
		{
			return exists;
		}
	}

	protected virtual void OnDestroy()
	{
		// Only the registered object clears the static, so destroying a second copy leaves the
		// live one in place. Overrides must call base.OnDestroy or the static outlives the object.
		if (instance == this)
		{
			instance = null;
			exists = false;
		}
	}

	public static WaitUntil WaitForLoaded()
	{
		if (waitUntil == null)
		{
			// One WaitUntil per T, shared by all callers; the lambda reads Exists each time it is
			// checked.
			waitUntil = new WaitUntil(() => { return Exists; });
		}
		return waitUntil;
	}
}
