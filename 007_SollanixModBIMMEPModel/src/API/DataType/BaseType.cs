/*
 * Two-value enum with implicit values: TransDuct is 0, TransCable is 1.
 */
namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	public enum BaseType
	{
		TransDuct,
		TransCable
	}
}
