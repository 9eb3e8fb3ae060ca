/*
 * Declares an empty internal subclass of entity that has only a default constructor.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	internal class InternalEntity : entity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InternalEntity()
		{
		}
	}
}
