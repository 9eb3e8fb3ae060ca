// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.TaskDialog. A stand-in has no user: the dialog is written to the
// console and answered with Close.
using System;

namespace Autodesk.Revit.UI
{
    public class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine($"[{title}] {mainInstruction}");
            return TaskDialogResult.Close;
        }
    }
}
