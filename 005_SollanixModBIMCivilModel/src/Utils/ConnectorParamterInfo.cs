/*
 * Holds the connector count, the main connector's coordinate system and three groups of name
 * strings for one fitting, and sorts the fitting into an HWConnectorType value from them. Callers
 * construct the object, fill the public name fields, then call GetConnectorType. That method first
 * runs IsValid and returns eOtherFitting whenever the count and names are inconsistent. Names are
 * compared by exact string equality, and a single-connector fitting is classified by the direction
 * of its coordinate system's Z axis.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class ConnectorParamterInfo
    {
        public bool _bIsRadiusParam;
        public int _iConnectorNum;
        public Transform _mainConCoordinateSystem;
        public string _mainName;
        public List<string> _otherNames;
        public string _secondaryName;

        /// <summary>
        /// With a connector count of zero the object stays invalid until the caller sets
        /// _iConnectorNum and both names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectorParamterInfo()
        {
            _iConnectorNum = 0;
            _mainName = string.Empty;
            _secondaryName = string.Empty;
            _otherNames = new List<string>();
            _bIsRadiusParam = true;
            _mainConCoordinateSystem = Transform.Identity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectorParamterInfo(int nConnectorNum, Transform mainConCoordinateSystem)
        {
            _iConnectorNum = nConnectorNum;
            _mainName = string.Empty;
            _secondaryName = string.Empty;
            _otherNames = new List<string>();
            _bIsRadiusParam = true;
            _mainConCoordinateSystem = mainConCoordinateSystem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HWConnectorType GetConnectorType()
        {
            if (!IsValid())
            {
                return HWConnectorType.eOtherFitting;
            }
            // Counts above four match no case and fall through to eOtherFitting.
            switch (_iConnectorNum)
            {
                case 1:
                    // With one connector, a Z axis almost equal to +Z gives Sprinkler_Down and one
                    // almost equal to -Z gives Sprinkler_Up. Any other direction breaks out to
                    // eOtherFitting.
                    if (_mainConCoordinateSystem.BasisZ.IsAlmostEqualTo(new XYZ(0, 0, 1)))
                    {
                        return HWConnectorType.Sprinkler_Down;
                    }
                    if (_mainConCoordinateSystem.BasisZ.IsAlmostEqualTo(new XYZ(0, 0, -1)))
                    {
                        return HWConnectorType.Sprinkler_Up;
                    }
                    break;
                case 2:
                    if (_mainName.Equals(_secondaryName))
                    {
                        return HWConnectorType.EqualDiameterElbow;
                    }
                    return HWConnectorType.NoEqualDiameterElbow;

                // Example: main "A", secondary "A" and other names ["B"] pass both checks and
                // return MainEqualDiameterTee. With ["A"] the result is EqualDiameterTee, and a
                // secondary of "B" gives NoEqualDiameterTee.
                case 3:
                    if (_otherNames.Count != 1)
                    {
                        return HWConnectorType.NoEqualDiameterTee;
                    }
                    if (!_mainName.Equals(_secondaryName))
                    {
                        return HWConnectorType.NoEqualDiameterTee;
                    }
                    if (_mainName.Equals(_otherNames[0]))
                    {
                        return HWConnectorType.EqualDiameterTee;
                    }
                    return HWConnectorType.MainEqualDiameterTee;

                case 4:
                    if (_otherNames.Count != 2)
                    {
                        return HWConnectorType.NoEqualDiameterCross;
                    }
                    // A cross needs equal main and secondary names. If all four names match, the
                    // result is EqualDiameterCross. If the two other names match each other but
                    // not the main name, it is MainEqualDiameterCross. Every other combination
                    // becomes NoEqualDiameterCross.
                    if (_mainName.Equals(_secondaryName))
                    {
                        if (_mainName.Equals(_otherNames[0]) && _mainName.Equals(_otherNames[1]))
                        {
                            return HWConnectorType.EqualDiameterCross;
                        }
                        if (_otherNames[0].Equals(_otherNames[1]))
                        {
                            return HWConnectorType.MainEqualDiameterCross;
                        }
                    }
                    return HWConnectorType.NoEqualDiameterCross;
            }
            return HWConnectorType.eOtherFitting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsValid()
        {
            if (_iConnectorNum < 1)
            {
                return false;
            }
            if (string.IsNullOrEmpty(_mainName) || string.IsNullOrEmpty(_secondaryName))
            {
                return false;
            }
            // The list must hold exactly the count minus two, clamped at zero. One or two
            // connectors need no other names, three need one and four need two. A secondary name
            // is required even for a single connector.
            if (_otherNames.Count != Math.Max(_iConnectorNum - 2, 0))
            {
                return false;
            }
            return true;
        }
    }
}
