/*
 * Combines three arrays into one object: sprinkler pipe groups, sprinkler groups, and connector
 * points that each carry an integer count. The constructor assigns the three array references
 * without copying or checking them.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 喷淋流水管与喷淋
    /// </summary>
    public class SprPipesAndSprs
    {
        /// <summary>
        /// 喷淋流水管
        /// </summary>
        public SprPipes[] _MySprPipes  ;

        /// <summary>
        /// 喷淋器
        /// </summary>
        public Sprinklers[] _MySprinklers;

        /// <summary>
        /// 连接管线位置集合
        /// </summary>
        public MyXYZ[] _MyConnectorPos;

        public SprPipesAndSprs(SprPipes[] SprPipes, Sprinklers[] Sprinklers,MyXYZ[] ConnectorPos)
        {
            _MySprPipes = SprPipes;
            _MySprinklers = Sprinklers;
            _MyConnectorPos = ConnectorPos;
        }
    }
}
