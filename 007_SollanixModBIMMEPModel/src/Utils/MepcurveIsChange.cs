/*
 * Pairs a Revit element with two public change flags.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.Utils
{
	public class MepcurveIsChange
	{
		public Element _ele;

		public bool _bIsChange;

		/// <summary>
		/// The constructor leaves this false, its default.
		/// </summary>
		public bool _bIsNeedChange;

		public MepcurveIsChange(Element element, bool bIsChange)
		{
			_ele = element;
			_bIsChange = bIsChange;
		}
	}
}
