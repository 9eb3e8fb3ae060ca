/*
 * Holds one grid entry: a list of Revit curves, a name and an integer flag. The constructor stores
 * the curve list by reference and does not copy or check it.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.DB;

    /// <summary>
    /// 轴号类型参数
    /// </summary>
    public class GridParam
    {
        // Fields
        public List<Curve> _Curve;
        public int _IsbHasBubble;
        public string _Name;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GridParam(List<Curve> curve, string name, int IsbHasBubble)
        {
            this._Curve = curve;
            this._Name = name;
            this._IsbHasBubble = IsbHasBubble;
        }
    }
}
