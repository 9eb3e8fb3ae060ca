/*
 * INVALID is -1, so the default value 0 is ELEMENT and REFERENCE is 1.
 */
namespace Sollanix.ModBIM.MEPModel.Utils
{
	public enum HighLightMode
	{
		INVALID = -1,
		ELEMENT,
		REFERENCE
	}
}
