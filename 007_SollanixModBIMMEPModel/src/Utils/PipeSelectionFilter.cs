/*
 * Restricts interactive element picking to cable trays, ducts, pipes and conduits, with each
 * category switched on by its own constructor flag.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class PipeSelectionFilter : ISelectionFilter
    {
        private bool IsProcessCableTray = false;

        private bool IsProcessConduit = false;

        private bool IsProcessDuct = false;

        private bool IsProcessPipe = false;

        /// <summary>
        /// Flags are fixed at construction; with all four false, no element passes.
        /// </summary>
        public PipeSelectionFilter(bool isCableTray, bool isDuct, bool isPipe, bool isConduit)
        {
            IsProcessCableTray = isCableTray;
            IsProcessDuct = isDuct;
            IsProcessPipe = isPipe;
            IsProcessConduit = isConduit;
        }

        /// <summary>
        /// An element passes when its type matches any enabled category; the checks are
        /// independent, so their order does not affect the result.
        /// </summary>
        public bool AllowElement(Element element)
        {
            if (IsProcessCableTray && element is CableTray)
            {
                return true;
            }

            if (IsProcessDuct && element is Duct)
            {
                return true;
            }

            if (IsProcessPipe && element is Pipe)
            {
                return true;
            }

            if (IsProcessConduit && element is Conduit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every sub-element reference (face, edge, point) is rejected, so the filter only works
        /// with element-level picking.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
