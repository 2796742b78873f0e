namespace DraviBex.SharedLogicClient
{
    /// <summary>
    /// Backend makes one once the shared logic is registered; the client uses nothing of it.
    /// </summary>
    public class CommandProcessorEventHandler
    {
    }
}
