/*
 * Declares an empty public subclass of entity that has only a default constructor.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
	public class BasicEntity : entity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BasicEntity()
		{
		}
	}
}
