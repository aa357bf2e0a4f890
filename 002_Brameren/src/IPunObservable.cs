/// <summary>
/// Implementers read or write their synchronized state through the PhotonStream passed to
/// OnPhotonSerializeView.
/// </summary>
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
