using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using GraphTool;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The captain skill graph as GraphLinkConstructor builds it from the definitions' links.
    /// </summary>
    public class GraphTests : GameTest
    {
        private readonly Definitions _Defs = new Definitions();

        public GraphTests()
        {
            MenuFixture.Definitions(_Defs);
        }

        [Fact]
        public void CaptainSkillGraphIsBuiltFromItsLinks()
        {
            Link(GraphType.CaptainSkills, "CaptainSkills", "gunnery", "reload");
            Link(GraphType.CaptainSkills, "CaptainSkills", "gunnery", "armor");
            Link(GraphType.CaptainSkills, "CaptainSkills", "reload", "salvo");
            Link(GraphType.CaptainSkills, "CaptainSkills", "armor", "salvo");
            // A skill with no parent and no children is linked from nothing.
            Link(GraphType.CaptainSkills, "CaptainSkills", "", "repair");
            // Links of other graphs stay out.
            Link(GraphType.CaptainSkills, "Other", "gunnery", "ram");
            Link(GraphType.ShipUpgrade, "CaptainSkills", "gunnery", "deck");

            GraphInfo graph = GraphLinkConstructor.ConstructGraph(GraphType.CaptainSkills, "CaptainSkills");

            Assert.Equal(new[] { "armor", "gunnery", "reload", "repair", "salvo" }, graph.Nodes.Keys.OrderBy(a => a));
            Assert.Empty(graph.Nodes["gunnery"].Parents);
            Assert.Empty(graph.Nodes["repair"].Parents);
            Assert.Same(graph.Nodes["gunnery"], Assert.Single(graph.Nodes["armor"].Parents));
            Assert.Equal(new[] { graph.Nodes["reload"], graph.Nodes["armor"] }, graph.Nodes["salvo"].Parents);

            // The skill tree asks for the graph as Offer, the badges as CaptainSkills: both get it.
            GraphInfo treeGraph = GraphLinkConstructor.ConstructGraph(GraphType.Offer, "CaptainSkills");
            Assert.Equal(graph.Nodes.Keys, treeGraph.Nodes.Keys);
        }

        private void Link(GraphType type, string graphName, string parentId, string childId)
        {
            _Defs.GraphLinkDefs.Add(new GraphLinkDef { GraphType = type, GraphName = graphName, ParentId = parentId, ChildrenId = childId });
        }
    }
}
