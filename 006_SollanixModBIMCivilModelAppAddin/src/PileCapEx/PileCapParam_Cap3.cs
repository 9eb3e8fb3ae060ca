/*
 * Extends the Cap2 parameters with a second offset pair (A2, B2) and a third height (H3). These
 * are kept in millimetres and converted by MathTool.mmToRevit only when written to a Revit
 * element. Clone and SetParamValue handle the three added fields and then hand off to the base
 * class. The Check overrides report when the A or B offsets come within 1 of half the Width or
 * Length. SetWidth and SetLength reset those offsets to a sixth of the new size.
 */
using System;
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapParam_Cap3 : PileCapParam_Cap2
{
    protected double a2;

    protected double b2;

    protected double h3;

    public double A2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return a2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // The comparison is exact, so assigning an equal value raises no notification.
            if (a2 != value)
            {
                a2 = value;
                RaisePropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9204));
                Notify(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9204));
            }
        }
    }

    public double B2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return b2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (b2 != value)
            {
                b2 = value;
                RaisePropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9212));
                Notify(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9212));
            }
        }
    }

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
    public PileCapParam_Cap3()
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
        // These constructor defaults differ from InitData: H3 starts at 250 here but InitData
        // resets it to 100. h1 and h2 are inherited fields and are also set to 250 here.
        a2 = 100.0;
        b2 = 100.0;
        h3 = 250.0;
        h1 = 250.0;
        h2 = 250.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Clone(PileCapParamBaseClass basedata)
    {
        // basedata must be a PileCapParam_Cap3 or a subclass; otherwise the as cast gives null and
        // the next line throws a NullReferenceException.
        PileCapParam_Cap3 source = basedata as PileCapParam_Cap3;
        a2 = source.a2;
        b2 = source.b2;
        h3 = source.h3;
        // Passes the same source to the base Clone so the inherited fields are copied as well.
        base.Clone(source);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitData()
    {
        a2 = 100.0;
        b2 = 100.0;
        h3 = 100.0;
        base.InitData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetParamValue(Autodesk.Revit.DB.Element element)
    {
        // Writes this class's three values, converted from mm, before the base class writes its
        // own parameters.
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9228), MathTool.mmToRevit(H3));
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9238), MathTool.mmToRevit(A2));
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9252), MathTool.mmToRevit(B2));
        base.SetParamValue(element);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckA1DataNeedPrompt(double value)
    {
        // Example: Width 1200 and A2 100 give a limit of 599, so a prompt is needed once A1 is 499
        // or more.
        return value + A2 >= Width / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckA2DataNeedPrompt(double value)
    {
        return A1 + value >= Width / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckB1DataNeedPrompt(double value)
    {
        return value + B2 >= Length / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckB2DataNeedPrompt(double value)
    {
        return B1 + value >= Length / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetLength(double value)
    {
        // Changes within Precision are ignored, so the existing offsets survive tiny edits.
        if (Math.Abs(length - value) > Precision)
        {
            length = value;
            // Adding 0.5 before truncating rounds to the nearest whole number: length 1000 gives
            // 166.67 + 0.5, which truncates to 167 for both b1 and b2. Writing the backing fields
            // directly raises no notification for B1 or B2.
            b1 = (int)(length / 6.0 + 0.5);
            b2 = (int)(length / 6.0 + 0.5);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetWidth(double value)
    {
        if (Math.Abs(width - value) > Precision)
        {
            width = value;
            // Same rule along the width: width 1200 gives 200.5, which truncates to 200 for both
            // a1 and a2.
            a1 = (int)(width / 6.0 + 0.5);
            a2 = (int)(width / 6.0 + 0.5);
        }
    }
}
