/*
 * Bundles an array of GridParam with a type name, both stored as given.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class GridsParam
    {
        // Fields
        public GridParam[] _gridparam;

        public string _TypeName;

        // Methods
        public GridsParam(GridParam[] gridParam,string typename)
        {
            this._gridparam = gridParam;
            this._TypeName = typename;
        }

    }


}
