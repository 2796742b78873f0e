// Stand-in for UnityEngine.UI.Extensions (the UI extensions asset used with the engine): UILineRenderer, a UI graphic
// holding the points of a line.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_Points = new Vector2[0];
        [SerializeField] private float m_LineThickness = 2f;

        public Vector2[] Points
        {
            get => m_Points;
            set
            {
                m_Points = value;
                SetAllDirty();
            }
        }

        public float LineThickness
        {
            get => m_LineThickness;
            set
            {
                m_LineThickness = value;
                SetAllDirty();
            }
        }

        public bool RelativeSize { get; set; }
        public bool LineList { get; set; }
        public bool LineCaps { get; set; }
    }
}
