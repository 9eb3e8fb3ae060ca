/*
 * Groups an array of GridParam entries under one type name, storing the array reference as given
 * without copying or checking it.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Runtime.CompilerServices;

    public class GridsParam
    {
        // Fields
        public GridParam[] _gridparam;
        public string _TypeName;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GridsParam(GridParam[] gridParam, string typename)
        {
            this._gridparam = gridParam;
            this._TypeName = typename;
        }
    }
}
