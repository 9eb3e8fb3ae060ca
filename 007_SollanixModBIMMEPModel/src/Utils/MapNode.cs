/*
 * Tree node holding a world point and element, linked to left, middle and right children and to
 * its parent.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class MapNode
    {
        //世界坐标
        public XYZ _nodePoint;
        public Element _nodeElement;

        //左视角节点
        public MapNode _leftChildNode;

        //中间视角节点
        public MapNode _middleChildNode;

        //右视角节点
        public MapNode _rightChildNode;

        //父节点
        public MapNode _parentNode;
    }
}
