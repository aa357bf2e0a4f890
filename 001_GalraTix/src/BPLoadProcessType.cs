/// <summary>
/// The load stages BPLoadProgressor tracks; BPLoadProgressorData names them per load process and
/// gives each its weight.
/// </summary>
public enum BPLoadProcessType
{
    LaunchSceneStart,
    SceneGroupLoader,
    MetaGame,
    ProfileLoad,
    LoadingBasics,
    Facebook,
    GooglePlayServices,
}
