/*
 * Gathers the inputs for one group: a HorPileClassParam with shared settings, a PipeInstanceParam
 * array, and three position arrays (one of MyXYZ and two of Revit XYZ points). The constructor
 * only stores each reference, so the arrays stay shared with the caller.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.DB;

    public class HorPipes
    {
        // Fields
        public XYZ[] _MyAccessoryPos;
        public MyXYZ[] _MyConnectorPos;
        public HorPileClassParam _MyHorPipeClassParam;
        public PipeInstanceParam[] _MyPipeInstanceParam;
        public XYZ[] _MySprinklerPos;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HorPipes(HorPileClassParam myHorPipeClassParam, PipeInstanceParam[] myPipeInstanceParam, MyXYZ[] myConnectorPos, XYZ[] mySprinklerPos, XYZ[] myAccessoryPos)
        {
            this._MyHorPipeClassParam = myHorPipeClassParam;
            this._MyPipeInstanceParam = myPipeInstanceParam;
            this._MyConnectorPos = myConnectorPos;
            this._MySprinklerPos = mySprinklerPos;
            this._MyAccessoryPos = myAccessoryPos;
        }
    }
}
