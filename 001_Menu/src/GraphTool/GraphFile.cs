namespace GraphTool
{
    /// <summary>
    /// The saved form of a graph. Graphs are built from the definitions' links instead, so only an
    /// alias names this type.
    /// </summary>
    public class GraphFile
    {
    }
}
