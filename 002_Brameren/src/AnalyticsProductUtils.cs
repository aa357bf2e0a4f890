/// <summary>
/// Serializes a product with Unity's JsonUtility; null gives "{ }".
/// </summary>
public static class AnalyticsProductUtils
{

	public static string ToJson(this AnalyticsProduct product)
	{
		if (product == null)
			return "{ }";
		return UnityEngine.JsonUtility.ToJson(product);
	}


}
