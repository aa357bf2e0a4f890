/// <summary>
/// Peddler step settings: position, emotion, localization key and a skip flag.
/// </summary>
public struct PeddlerData
{
	public PeddlerLocation location;
	public PeddlerEmotionState emotionState;
	public string localizationKey;
	public bool peddlerSkipsStep;
}
