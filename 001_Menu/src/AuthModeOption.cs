/// <summary>
/// Three authentication mode options: Auth, AuthOnce and AuthOnceWss.
/// </summary>
public enum AuthModeOption
{
    Auth,

    AuthOnce,

    AuthOnceWss
}
