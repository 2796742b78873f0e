/*
 * Shared asset holding two server host strings. GetServerAddress returns the local one when
 * UseLocalIP is set and the production one otherwise. Port is stored apart from the returned host
 * string.
 */
using UnityEngine;

public class MMServerConfig : Tools.SingletonScriptableObject<MMServerConfig>
{
    [SerializeField]
    private string _ProductionIP = "203.0.113.10";

    [SerializeField]
    private string _LocalIP = "localhost";

    public bool UseLocalIP;

    public int Port = 8500;

    public string GetServerAddress()
    {
        if (UseLocalIP)
        {
            return _LocalIP;
        }
        return _ProductionIP;
    }
}
