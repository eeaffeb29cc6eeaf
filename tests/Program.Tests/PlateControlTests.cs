using GALRARIX.PlateControl;
using Xunit;

namespace Program.Tests
{
    // PlateControlGroup holds System.Windows.Media colours, which need PresentationCore and do not
    // load under Mono: the clusters here use wells without a group, which count as one group.
    public class PlateControlTests
    {
        private static Cluster ClusterOf(params int[] rowCols)
        {
            var cluster = new Cluster();
            for (int i = 0; i < rowCols.Length; i += 2)
            {
                cluster.AddItem(new Cluster.ClusterTuple { Row = rowCols[i], Column = rowCols[i + 1] });
            }
            return cluster;
        }

        [Fact]
        public void ClusterTracksTheColumnSpanOfItsTopRow()
        {
            var cluster = ClusterOf(3, 5, 2, 7, 2, 4, 4, 1);

            Assert.Equal(2, cluster.TopRow);
            Assert.Equal(4, cluster.TopColLeft);
            Assert.Equal(7, cluster.TopColRight);
        }

        [Fact]
        public void ClustersMergeOnlyWhenAWellTouchesByAnEdge()
        {
            var cluster = ClusterOf(0, 0, 0, 1);

            Assert.False(cluster.Merge(ClusterOf(1, 2)));
            Assert.False(cluster.HasSameGroupAdjacentToCell(null, 1, 2));
            Assert.True(cluster.Merge(ClusterOf(1, 1)));
            // the merged well now joins the cluster, so its neighbour below touches it
            Assert.True(cluster.HasSameGroupAdjacentToCell(null, 2, 1));
            Assert.True(cluster.Merge(null));
        }

        [Fact]
        public void MergingAClusterAboveMovesTheTopRowAndItsColumnSpan()
        {
            var cluster = ClusterOf(3, 4, 3, 5);

            Assert.True(cluster.Merge(ClusterOf(1, 4, 2, 4)));
            Assert.Equal(1, cluster.TopRow);
            Assert.Equal(4, cluster.TopColLeft);
            Assert.Equal(4, cluster.TopColRight);
        }
    }
}
