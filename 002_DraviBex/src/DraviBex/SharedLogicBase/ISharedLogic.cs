namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// The shared logic as the client sees it: the modules to read from, and the one way to change
    /// them, a serialized command.
    /// </summary>
    public interface ISharedLogic
    {
        T GetModule<T>();

        /// <summary>
        /// Runs a serialized S.CommandContainer and returns the command method's result (null for
        /// void commands).
        /// </summary>
        object ExecuteCommand(byte[] serializedCommandContainer);
    }
}
