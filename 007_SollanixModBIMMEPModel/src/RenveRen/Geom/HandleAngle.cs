/*
 * Declares two public classes in the RenveRen.Geom namespace, both empty, so neither carries state
 * nor behavior.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System.Windows.Controls;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

#pragma warning disable

namespace RenveRen.Geom {
    public class curve {
        
    }

    public class curve2 {


    }
}
