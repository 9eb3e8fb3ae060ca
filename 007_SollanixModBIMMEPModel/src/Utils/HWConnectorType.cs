/*
 * Values start at 1, so default(HWConnectorType), which is 0, matches no member; eOtherFitting is
 * 11.
 */
namespace Sollanix.ModBIM.MEPModel.Utils
{
	public enum HWConnectorType
	{
		EqualDiameterElbow = 1,
		NoEqualDiameterElbow,
		EqualDiameterTee,
		MainEqualDiameterTee,
		NoEqualDiameterTee,
		EqualDiameterCross,
		MainEqualDiameterCross,
		NoEqualDiameterCross,
		Sprinkler_Up,
		Sprinkler_Down,
		eOtherFitting
	}
}
