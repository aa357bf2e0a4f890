/// <summary>
/// Carries a single prefab name as text, which is null by default.
/// </summary>
public struct TextData {	
	public string prefabName;
}
