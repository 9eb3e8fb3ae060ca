/*
 * InValid is -1 and Succeed is 0, so the default value is Succeed; DistShort is 9.
 */
namespace Sollanix.ModBIM.MEPModel.Utils
{
	public enum PipeChamferResult
	{
		InValid = -1,
		Succeed,
		NonLine,
		NonVer,
		NonPlane,
		LongerThanPipe,
		UserCannel,
		NonIntersect,
		CreateFaliure,
		CreateBlowfaliure,
		DistShort
	}
}
