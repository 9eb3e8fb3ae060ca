/*
 * Groups a named batch of cap placements that share one symbol name, offset and _strConcreteLevel
 * string, with one CapTransParam per placement in _Params. The constructor records the list's
 * count in _nCOunt and sets _bUseSameNameFamilySymbol to false. PileCapParam and RfaName are left
 * for callers to assign.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapsParam
{
    public bool _bUseSameNameFamilySymbol;

    public string _Name;

    public int _nCOunt;

    public double _Offset;

    public List<CapTransParam> _Params;

    public string _strConcreteLevel;

    public string _SymbolName;

    public PileCapParamBaseClass PileCapParam;

    public string RfaName;

    public string Name
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _Name;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapsParam(string name, string symbolname, double offset, List<CapTransParam> Params, string strConcreteLevel)
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
        _Name = name;
        _SymbolName = symbolname;
        _Params = Params;
        // _nCOunt is taken once here, so later changes to the shared list do not update it. A null
        // Params throws a NullReferenceException at this line.
        _nCOunt = Params.Count;
        _Offset = offset;
        _strConcreteLevel = strConcreteLevel;
        _bUseSameNameFamilySymbol = false;
    }
}
