// Stand-in for Photon PUN classic (PhotonHandler): the hidden object that services the connection each
// frame and pings the cloud regions.
using System.Collections;
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
	private static PhotonHandler sp;

	/// <summary>
	/// The best region found by the last ping; none until a ping has run.
	/// </summary>
	public static CloudRegionCode BestRegionCodeInPreferences = CloudRegionCode.none;

	/// <summary>
	/// The handler object, created (and kept across scene loads) on first use.
	/// </summary>
	public static PhotonHandler SP
	{
		get { return Ensure(); }
	}

	internal static PhotonHandler Ensure()
	{
		if (sp == null)
		{
			GameObject go = new GameObject("PhotonMono");
			DontDestroyOnLoad(go);
			sp = go.AddComponent<PhotonHandler>();
		}
		return sp;
	}

	private void Update()
	{
		PhotonNetwork.Service();
	}

	private void OnDestroy()
	{
		if (sp == this)
		{
			sp = null;
			BestRegionCodeInPreferences = CloudRegionCode.none;
			PhotonNetwork.Shutdown();
		}
	}

	/// <summary>
	/// Pings the regions the relay serves and keeps the best one. The in-process relay answers in
	/// the same frame in every region, so the first it lists wins: the preferred region from the
	/// settings, else Europe.
	/// </summary>
	public IEnumerator PingAvailableRegionsCoroutine(bool connectToBest)
	{
		yield return null;
		CloudRegionCode preferred = PhotonNetwork.PhotonServerSettings.PreferredRegion;
		BestRegionCodeInPreferences = preferred != CloudRegionCode.none ? preferred : CloudRegionCode.eu;
		if (connectToBest)
		{
			PhotonNetwork.PhotonServerSettings.PreferredRegion = BestRegionCodeInPreferences;
		}
	}
}
