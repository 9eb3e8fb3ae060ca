/*
 * Declares an internal class whose static Initialize method, instance constructor and static
 * constructor all have empty bodies.
 */
using System.Runtime.CompilerServices;

namespace AssemblyInit
{
	internal class AssemblyInitializer
	{
		private static bool initialized;

		/// <summary>
		/// NoInlining keeps each call to Initialize a real call, so the first call also runs the
		/// static constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyInitializer()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static AssemblyInitializer()
		{
		}
	}
}
