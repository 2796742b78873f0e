using System;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// Marks a module method as a command, and a client wrapper as the sender of one. The command
    /// id comes from the module and method names, so the name given here is not used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SharedCommandAttribute : Attribute
    {
        public SharedCommandAttribute(string name = "")
        {
        }
    }
}
