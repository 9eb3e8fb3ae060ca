/*
 * Pairs a Revit Connector with an XYZ direction and stores both references as given, with no
 * check.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.DB;

    public class MyConnectorData
    {
        // Fields
        public Connector _Connector;
        public XYZ _Dir;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyConnectorData(Connector connector, XYZ dir)
        {
            this._Connector = connector;
            this._Dir = dir;
        }
    }
}
