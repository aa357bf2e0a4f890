/// <summary>
/// Three marker states with implicit values 0, 1 and 2: futureReload, currentReload and
/// previousReload.
/// </summary>
public enum DemolitionistReloadMarkerState
{
    futureReload,
    currentReload,
    previousReload
}
