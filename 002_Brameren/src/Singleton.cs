using UnityEngine;

/// <summary>
/// A singleton that outlives scene loads. Nothing places these objects in a scene, so the first
/// use of Instance finds the one already in the world or creates it on its own GameObject, which
/// is kept across scene loads. Exists only looks and never creates.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	/// <summary>
	/// The one instance, found or created on first use.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject singletonObject = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singletonObject);
					instance = singletonObject.AddComponent<T>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Whether an instance is alive, without creating one.
	/// </summary>
	public static bool Exists
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance != null;
		}
	}

	/// <summary>
	/// Creates the instance now rather than on its first use.
	/// </summary>
	public static void Init()
	{
		_ = Instance;
	}

	public virtual void OnDestroy()
	{
		// Only the registered object clears the static, so destroying a second copy leaves the
		// live one in place.
		if (instance == this)
		{
			instance = null;
		}
	}
}
