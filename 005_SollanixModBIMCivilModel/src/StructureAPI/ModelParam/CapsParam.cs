/*
 * Groups many CapParam placements under one SymbolParam and symbol name, with a group-level offset
 * and concrete level next to those each CapParam carries.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class CapsParam
    {
		public SymbolParam _SymbolParam;

		public string _Name;

		public string _SymbolName;

		public CapParam[] _CapParam;

		public double _Offset;

		public string _strConcreteLevel;

		public bool _bUseSameNameFamilySymbol;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Name;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CapsParam(SymbolParam symbolParam, string name, string symbolname, double offset, CapParam[] capParam, string strConcreteLevel)
		{
			_SymbolParam = symbolParam;
			_Name = name;
			_SymbolName = symbolname;
			// The array is stored by reference, so later edits to it show through here.
			_CapParam = capParam;
			_Offset = offset;
			_strConcreteLevel = strConcreteLevel;
			// Always starts false; the constructor takes no argument for it.
			_bUseSameNameFamilySymbol = false;
		}
	}
}
