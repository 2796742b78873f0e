/// <summary>
/// Photon log verbosity, from ErrorsOnly up to Full.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly,

    Informational,

    Full
}
