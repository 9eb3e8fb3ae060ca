/*
 * Adds a third offset pair (A3, B3) and a fourth height (H4) on top of Cap3. Because of that, the
 * checks sum three offsets and SetWidth and SetLength split the size into eighths instead of
 * sixths. The A3/B3/H4 properties notify only on an actual change. SetParamValue writes H4, A3 and
 * B3, then Cap3 writes H3, A2 and B2. The constructor starts every height at 200, while InitData
 * resets the added fields to 100.
 */
using System;
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapParam_Cap4 : PileCapParam_Cap3
{
    /// <summary>
    /// These are public fields, so assigning a3, b3 or h4 directly skips the notifications the
    /// matching properties raise.
    /// </summary>
    public double a3;

    public double b3;

    public double h4;

    public double A3
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return a3;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (a3 != value)
            {
                a3 = value;
                RaisePropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9266));
                Notify(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9266));
            }
        }
    }

    public double B3
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return b3;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (b3 != value)
            {
                b3 = value;
                RaisePropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9274));
                Notify(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9274));
            }
        }
    }

    public double H4
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return h4;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (h4 != value)
            {
                h4 = value;
                RaisePropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9282));
                Notify(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9282));
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapParam_Cap4()
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
        // These defaults override Cap3's constructor: its h1, h2 and h3 of 250 are replaced with
        // 200, because the base constructor runs first.
        a3 = 100.0;
        b3 = 100.0;
        h4 = 200.0;
        h1 = 200.0;
        h2 = 200.0;
        h3 = 200.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Clone(PileCapParamBaseClass basedata)
    {
        // basedata must be a PileCapParam_Cap4 or a subclass; any other object makes source null
        // and the next line throws.
        PileCapParam_Cap4 source = basedata as PileCapParam_Cap4;
        a3 = source.a3;
        b3 = source.b3;
        h4 = source.h4;
        base.Clone(source);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitData()
    {
        a3 = 100.0;
        b3 = 100.0;
        h4 = 100.0;
        base.InitData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetParamValue(Autodesk.Revit.DB.Element element)
    {
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9290), MathTool.mmToRevit(H4));
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9300), MathTool.mmToRevit(A3));
        element.SetElementParameterValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9314), MathTool.mmToRevit(B3));
        base.SetParamValue(element);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckA1DataNeedPrompt(double value)
    {
        // Example: Width 1600 gives a limit of 799; with A2 and A3 both 100, a prompt is needed
        // once A1 is 599 or more.
        return value + A2 + A3 >= Width / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckA2DataNeedPrompt(double value)
    {
        return A1 + value + A3 >= Width / 2.0 - 1.0;
    }

    /// <summary>
    /// This check has no Cap3 counterpart because A3 first appears in this class.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckA3DataNeedPrompt(double value)
    {
        return A1 + A2 + value >= Width / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckB1DataNeedPrompt(double value)
    {
        return value + B2 + B3 >= Length / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckB2DataNeedPrompt(double value)
    {
        return B1 + value + B3 >= Length / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool CheckB3DataNeedPrompt(double value)
    {
        return B1 + B2 + value >= Length / 2.0 - 1.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetLength(double value)
    {
        if (Math.Abs(length - value) > Precision)
        {
            length = value;
            // Example: length 1000 gives 125 + 0.5, which truncates to 125 for each of b1, b2 and
            // b3. Their sum of 375 stays below the check limit of 499.
            b1 = (int)(length / 8.0 + 0.5);
            b2 = (int)(length / 8.0 + 0.5);
            b3 = (int)(length / 8.0 + 0.5);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetWidth(double value)
    {
        if (Math.Abs(width - value) > Precision)
        {
            width = value;
            a1 = (int)(width / 8.0 + 0.5);
            a2 = (int)(width / 8.0 + 0.5);
            a3 = (int)(width / 8.0 + 0.5);
        }
    }
}
