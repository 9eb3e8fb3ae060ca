/*
 * Holds a symbol definition and its instance placements; with only an empty constructor, callers
 * set every field directly.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class CPCParam
    {
        public int _InstanceCount;
        public InstanceParam[] _InstanceParam;
        public string _Name;
        public string _SymbolName;
        public SymbolParam _SymbolParam;
        // Methods
        public CPCParam()
        {

        }

    }
}
