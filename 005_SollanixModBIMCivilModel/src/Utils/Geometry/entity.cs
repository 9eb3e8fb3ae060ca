/*
 * Serves as an empty base class, with only a default constructor, for BasicEntity and
 * InternalEntity.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	public class entity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public entity()
		{
		}
	}
}
