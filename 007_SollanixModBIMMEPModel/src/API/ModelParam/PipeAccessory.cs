/*
 * Holds one accessory entry: two strings, an integer offset and an array of XYZ points, all stored
 * unchanged by the constructor.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    public class PipeAccessory
    {
        public string _Name;

        public string _SymbolName;

        public int _Offset;

        public XYZ[] _Pos;

        public PipeAccessory(string name, string symbolname, int offset, XYZ[] pos)
        {
            _Name = name;
            _SymbolName = symbolname;
            _Offset = offset;
            _Pos = pos;
        }
    }
}
