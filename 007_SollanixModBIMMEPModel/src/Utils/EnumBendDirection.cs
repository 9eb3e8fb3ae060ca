/*
 * Four implicit values run from Up at 0 through Right at 3, so the default is Up.
 */
namespace Sollanix.ModBIM.MEPModel.Utils
{
	public enum EnumBendDirection
	{
		Up,
		Down,
		Left,
		Right
	}
}
