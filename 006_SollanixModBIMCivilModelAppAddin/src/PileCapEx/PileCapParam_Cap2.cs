/*
 * A PileCapParamBaseClass subclass that is the common parent of the Cap3/Cap4 and CapSlope
 * classes. Its SetParamValue override only forwards to the base implementation.
 */
using System.Runtime.CompilerServices;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapParam_Cap2 : PileCapParamBaseClass
{
    private string error;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetParamValue(Autodesk.Revit.DB.Element element)
    {
        base.SetParamValue(element);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapParam_Cap2()
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
    }
}
