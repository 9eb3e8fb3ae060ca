namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// The failures preprocessor the modeling transactions hand to Revit: warnings are deleted, an
    /// error rolls the transaction back (WarningDiscard does the work).
    /// </summary>
    public class MyFailuresPreprocessor : WarningDiscard
    {
    }
}
