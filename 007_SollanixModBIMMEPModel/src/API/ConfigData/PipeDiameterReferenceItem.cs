using System.Collections.ObjectModel;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    /// <summary>
    /// One row of a hazard class's sizing table: a pipe diameter and the most sprinklers a pipe of
    /// that diameter may feed. owner is the table the row sits in.
    /// </summary>
    public class PipeDiameterReferenceItem
    {
        public ObservableCollection<PipeDiameterReferenceItem> owner;

        public PipeDiameterReferenceItem(int pipeDiameter, int spraySpreadMaxNum)
        {
            this.PipeDiameter = pipeDiameter;
            this.SpraySpreadMaxNum = spraySpreadMaxNum;
        }

        public int PipeDiameter { get; set; }

        public int SpraySpreadMaxNum { get; set; }
    }
}
