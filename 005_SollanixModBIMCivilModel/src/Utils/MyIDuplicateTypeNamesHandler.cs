/*
 * Answers Revit's duplicate-type-name callback by telling it to keep the types already in the
 * destination document.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class MyIDuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyIDuplicateTypeNamesHandler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
        {
            // Same-named types in the target are reused for copied elements, so the source's
            // versions are not brought in.
            return DuplicateTypeAction.UseDestinationTypes;
        }

    }
}
