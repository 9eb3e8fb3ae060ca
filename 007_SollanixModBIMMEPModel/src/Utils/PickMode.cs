/*
 * INVALID is -1; the pick modes run from ePickElementsByRectangle at 0 to ePickDwgLine at 7.
 */
namespace Sollanix.ModBIM.MEPModel.Utils
{
	public enum PickMode
	{
		INVALID = -1,
		ePickElementsByRectangle,
		ePickObjectPointElement,
		ePickRefer,
		ePickObjectElement,
		ePickPoint,
		ePickFace,
		ePickDwgBlock,
		ePickDwgLine
	}
}
