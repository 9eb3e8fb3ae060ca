/*
 * Checks that ST_Node reads a member of its value by name or by a dotted path.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Export;
using Xunit;

namespace Sollanix.QUAMEVIK.ToolKit.Tests
{
    public class ExportTests
    {
        [Fact]
        public void Node_ReadsADottedPathThroughAMethodToAMemberOfAnotherType()
        {
            var node = new ST_Node<int[]>(new int[3], null, null);
            Assert.Equal(3, node.PropertyValue("Length"));
            // ToString() on an int array gives System.Int32[], whose Length is 14.
            Assert.Equal("System.Int32[]".Length, node.PropertyValue("ToString().Length"));
        }
    }
}
