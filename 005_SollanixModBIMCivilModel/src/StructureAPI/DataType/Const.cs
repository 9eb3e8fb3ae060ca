/*
 * Holds STR_BUF_LEN, a compile-time string buffer length of 400.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DataType
{
	public class Const
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Const()
		{

		}

		public const int STR_BUF_LEN = 400;
	}
}
