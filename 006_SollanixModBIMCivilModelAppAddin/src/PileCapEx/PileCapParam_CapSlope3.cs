/*
 * Adds its own h3 and H3 to the slope branch. This is separate from Cap3's h3 because the class
 * derives from CapSlope2, not Cap3. The H3 property notifies only on an actual change. Clone
 * copies h3 before delegating up the chain, and SetParamValue writes H3 in Revit units before
 * CapSlope2's parameters. The constructor starts h1, h2 and h3 at 250.
 */
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapParam_CapSlope3 : PileCapParam_CapSlope2
{
    protected double h3;

    public double H3
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return h3;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (h3 != value)
            {
                h3 = value;
                RaisePropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9220));
                Notify(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9220));
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Clone(PileCapParamBaseClass basedata)
    {
        // basedata must be a PileCapParam_CapSlope3 or a subclass; any other object leaves source
        // null and the next line throws.
        PileCapParam_CapSlope3 source = basedata as PileCapParam_CapSlope3;
        h3 = source.h3;
        base.Clone(source);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetParamValue(Autodesk.Revit.DB.Element element)
    {
        // Uses the same parameter key argument as Cap3's H3, so both classes target the same
        // element parameter for this height.
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9228), MathTool.mmToRevit(H3));
        base.SetParamValue(element);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapParam_CapSlope3()
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
        h3 = 250.0;
        h1 = 250.0;
        h2 = 250.0;
    }
}
