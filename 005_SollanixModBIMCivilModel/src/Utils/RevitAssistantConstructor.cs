/*
 * Empty internal class whose only member is a parameterless constructor that does nothing.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    internal class RevitAssistantConstructor
    {
        #region// ±âº»

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RevitAssistantConstructor()
        {

        }

        #endregion // ±âº»
    }
}
