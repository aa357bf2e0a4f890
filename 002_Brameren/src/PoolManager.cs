/*
 * Reuses component instances per string key instead of creating and destroying them. A PoolManager
 * object, created on first access, maps each key to a typed PoolData that holds the prefab and
 * stacks of in-use and idle instances. AttemptCreatePool must register a key before GetInstance or
 * UnInstantiate use it, with the same T in all three calls; returned instances are deactivated and
 * parented under the manager. Once the application quits, both calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
    public const string MOVEACTION_SEGMENT = "MOVEACTION_SEGMENT";
    public const string MOVEACTION_HINGE = "MOVEACTION_HINGE";

    public const string CASINO_POKERCARD = "CASINO_POKERCARD";
    public const string CASINO_CLASSCARD = "CASINO_CLASSCARD";

    private static PoolManager instance;
	private Dictionary<string, PoolData> prefabInstances = new Dictionary<string, PoolData>();

	/// <summary>
	/// Static so it is checked before Instance, which keeps calls during teardown from creating a
	/// new manager object.
	/// </summary>
	static bool applicationClosing = false;

	private static PoolManager Instance{
		get{
			if(instance == null){
				Create();
			}
			return instance;
		}
	}

	private static void Create(){
		if(instance == null){
			GameObject newPool = new GameObject("PoolManager");
			instance = newPool.AddComponent<PoolManager>();
		}
	}

	public static void AttemptCreatePool<T>(string key, T prefabInstance) where T : Component{
		// The first prefab registered for a key is kept; later calls with that key change nothing.
		if(!Instance.prefabInstances.ContainsKey(key)){
			Instance.prefabInstances.Add(key, new PoolData<T>(prefabInstance));
		}
	}

	public static T GetInstance<T>(string key, Transform parent = null) where T : Component{
		if(applicationClosing)
			return null;

		PoolData pd;
		if(!Instance.prefabInstances.TryGetValue(key, out pd)){
			Debug.LogWarning(string.Format("No pool of key {0}", key));
			return null;
		}
		PoolData<T> cpd = pd as PoolData<T>;
		return cpd.GetInstance(parent);
	}

	public static void UnInstantiate<T>(string key, T instance) where T : Component{
		if(applicationClosing)
			return;

		PoolData pd;
		if(!Instance.prefabInstances.TryGetValue(key, out pd))
		{
			Debug.LogWarning(string.Format("No pool of key {0}", key));
			return;
		}
		PoolData<T> cpd = pd as PoolData<T>;
		instance.gameObject.SetActive(false);
		instance.gameObject.transform.SetParent(Instance.transform);
		cpd.UnInstantiate(instance);
	}

	void OnApplicationQuit()
	{
		applicationClosing = true;
	}
}

public abstract class PoolData{
	protected PoolData(){}
}

public class PoolData<T> : PoolData where T : Component{
	public T prefabInstance;
	/// <summary>
	/// Both lists work as stacks: the matching index marks the top, -1 means empty, and slots above
	/// it hold stale entries that are overwritten before the list grows.
	/// </summary>
	public List<T> usedGameObjects;
	public List<T> unUsedGameObjects;

	public int usedGameObjectsIndex;
	public int unUsedGameObjectsIndex;

	public PoolData(T prefabInstance){
		this.prefabInstance = prefabInstance;
		usedGameObjects = new List<T>();
		unUsedGameObjects = new List<T>();
		usedGameObjectsIndex = -1;
		unUsedGameObjectsIndex = -1;
	}
		
	public T GetInstance(Transform parent = null){
		T instance; 
		if(unUsedGameObjectsIndex >= 0){
			instance = unUsedGameObjects[unUsedGameObjectsIndex];
			unUsedGameObjectsIndex--;
			instance.transform.SetParent(parent);
			instance.gameObject.SetActive(true);
		}else{
			instance = GameObject.Instantiate(prefabInstance, parent);
		}

		AddUsedGameObject(instance);
		return instance;
	}

	public void UnInstantiate(T instance){
		int index = usedGameObjects.IndexOf(instance);
		if(index == -1)
			return;
		// Swap-removal: the top used entry fills the freed slot. With used [A, B, C] at index 2,
		// returning A gives [C, B, C] at index 1, the last slot now stale.
		usedGameObjects[index] = usedGameObjects[usedGameObjectsIndex];
		usedGameObjectsIndex--;
		AddUnusedGameObject(instance);
	}

	void AddUnusedGameObject(T instance){
		unUsedGameObjectsIndex++;
		if(unUsedGameObjectsIndex >= unUsedGameObjects.Count){
			unUsedGameObjects.Add(instance);
		}else{
			unUsedGameObjects[unUsedGameObjectsIndex] = instance;
		}
	}

	private void AddUsedGameObject(T instance){
		usedGameObjectsIndex++;
		if(usedGameObjectsIndex >= usedGameObjects.Count){
			usedGameObjects.Add(instance);
		}else{
			usedGameObjects[usedGameObjectsIndex] = instance;
		}
	}
}
