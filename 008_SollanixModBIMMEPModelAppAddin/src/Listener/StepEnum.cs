namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
    /// <summary>
    /// The steps of a pick sequence. A right-click moves a listener one step on (Step += 1), so the
    /// line, label and form steps follow each other; EndStep comes last, since every step at or
    /// past it ends the sequence.
    /// </summary>
    public enum StepEnum
    {
        PickLine,
        PickLabel,
        ShowForm,
        PickSpreadLine,
        PickPoint,
        EndStep
    }
}
