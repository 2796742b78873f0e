// Stand-in for UnityEngine.UI.Extensions (the UI extensions asset used with the engine): UILineRenderer, a UI graphic
// holding the points of a line.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_Points = new Vector2[0];

        public Vector2[] Points
        {
            get => m_Points;
            set => m_Points = value;
        }
    }
}
