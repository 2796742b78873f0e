/// <summary>
/// Implementers handle a PhotonStream and its message info during view serialization.
/// </summary>
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
