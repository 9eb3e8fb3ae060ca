/*
 * Starts the slope branch under Cap2. It adds no fields, and its SetParamValue override only
 * defers to Cap2, so it writes exactly what Cap2 writes.
 */
using System.Runtime.CompilerServices;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapParam_CapSlope2 : PileCapParam_Cap2
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetParamValue(Autodesk.Revit.DB.Element element)
    {
        base.SetParamValue(element);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapParam_CapSlope2()
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
    }
}
