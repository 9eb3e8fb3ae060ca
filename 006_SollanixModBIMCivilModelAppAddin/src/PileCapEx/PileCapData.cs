/*
 * Holds everything needed to place one pile cap: location, parameter object, face name, family
 * symbol, offset, the _strConcreteLevel string, rotation and level. Callers either set the public
 * fields one by one or pass eight of them to the full constructor.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using cJxwT5Abi5ieaPFhYb;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;

public class PileCapData
{
    public Level _CurLevel;

    public string _FaceName;

    public PileCapParamBaseClass _Instanceparam;

    public XYZ _Loction;

    public double _Offset;

    /// <summary>
    /// Neither constructor assigns _rfaType, so it keeps its enum default until a caller sets it.
    /// </summary>
    public PileCapType _rfaType;

    public double _rotate;

    public string _strConcreteLevel;

    public FamilySymbol _symbol;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapData()
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PileCapData(XYZ Loction, PileCapParamBaseClass Instanceparam, string FaceName, FamilySymbol symbol, double Offset, string strConcreteLevel, double rotate, Level CurLevel)
    {
        VGBw0HDkD6ecRxNgrT.XsFs6lOzrWjSi();
        _Loction = Loction;
        _Instanceparam = Instanceparam;
        _FaceName = FaceName;
        _symbol = symbol;
        _Offset = Offset;
        _strConcreteLevel = strConcreteLevel;
        _rotate = rotate;
        _CurLevel = CurLevel;
    }
}
