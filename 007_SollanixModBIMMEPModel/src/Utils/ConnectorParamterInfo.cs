/*
 * Holds a fitting's connector count, connector names and main connector transform, and classifies
 * the fitting as an HWConnectorType. GetConnectorType first calls IsValid, and any invalid
 * combination yields eOtherFitting. Sizes are compared only through ordinal string equality of the
 * names. Both constructors leave the names empty, so callers must fill _mainName and
 * _secondaryName before classification can return anything other than eOtherFitting.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class ConnectorParamterInfo
    {
        /// <summary>
        /// 连接件个数 （1代表 喷淋 2代表直通 3代表三通 4代表四通）
        /// </summary>
        public int _iConnectorNum;

        /// <summary>
        /// 主要链接件名字
        /// </summary>
        public string _mainName;

        /// <summary>
        /// 次要链接件名字
        /// </summary>
        public string _secondaryName;

        /// <summary>
        /// 其他链接件名字
        /// </summary>
        public List<string> _otherNames;

        /// <summary>
        /// 是否为支管直径参数
        /// </summary>
        public bool _bIsRadiusParam;

        /// <summary>
        /// 主要链接件坐标系
        /// </summary>
        public Transform _mainConCoordinateSystem;

        public ConnectorParamterInfo()
        {
            _iConnectorNum = 0;
            _mainName = string.Empty;
            _secondaryName = string.Empty;
            _otherNames = new List<string>();
            _bIsRadiusParam = true;
            _mainConCoordinateSystem = Transform.Identity;
        }

        /// <summary>
        /// The count and transform come from the caller, and the names start empty as in the
        /// default constructor.
        /// </summary>
        public ConnectorParamterInfo(int nConnectorNum, Transform mainConCoordinateSystem)
        {
            _iConnectorNum = nConnectorNum;
            _mainName = string.Empty;
            _secondaryName = string.Empty;
            _otherNames = new List<string>() ;
            _bIsRadiusParam = true;
            _mainConCoordinateSystem = mainConCoordinateSystem;
        }

        public HWConnectorType GetConnectorType()
        {
            if(!IsValid())
            {
                return HWConnectorType.eOtherFitting;
            }
            switch (_iConnectorNum)
            {
                case 1:
                    // BasisZ must be almost equal to a unit vertical. A tilted sprinkler matches
                    // neither branch and falls through to eOtherFitting.
                    if(_mainConCoordinateSystem.BasisZ.IsAlmostEqualTo(new XYZ(0,0,1)))//z轴正方向表示向下喷淋头向
                    {
                        return HWConnectorType.Sprinkler_Down;
                    }
                    else if (_mainConCoordinateSystem.BasisZ.IsAlmostEqualTo(new XYZ(0, 0, -1)))//z轴负方向表示向上喷淋头向
                    {
                        return HWConnectorType.Sprinkler_Up;
                    }
                    break;

                case 2:
                    // Names are compared exactly, so "A" and "a" count as different sizes.
                    if (_mainName.Equals(_secondaryName))
                    {
                        return HWConnectorType.EqualDiameterElbow;
                    }
                    else
                    {
                        return HWConnectorType.NoEqualDiameterElbow;
                    }

                case 3:
                    if (_otherNames.Count != 1)
                    {
                        return HWConnectorType.NoEqualDiameterTee;
                    }
                    else
                    {
                        // For example, main "A", secondary "A" and other "B" give
                        // MainEqualDiameterTee, while main "A" with secondary "B" gives
                        // NoEqualDiameterTee whatever the other name is.
                        if (_mainName.Equals(_secondaryName))
                        {
                            if (_mainName.Equals(_otherNames[0]))
                            {
                                return HWConnectorType.EqualDiameterTee;
                            }
                            else
                            {
                                return HWConnectorType.MainEqualDiameterTee;
                            }
                        }
                        else
                        {
                            return HWConnectorType.NoEqualDiameterTee;
                        }
                    }

                case 4:
                    if (_otherNames.Count != 2)
                    {
                        return HWConnectorType.NoEqualDiameterCross;
                    }
                    else
                    {
                        if (_mainName.Equals(_secondaryName))
                        {
                            // All four names equal gives EqualDiameterCross. If main equals
                            // secondary and both others match each other but not main, the result
                            // is MainEqualDiameterCross. Every other mix falls to
                            // NoEqualDiameterCross.
                            if (_mainName.Equals(_otherNames[0]) && _mainName.Equals(_otherNames[1]))
                            {
                                return HWConnectorType.EqualDiameterCross;
                            }
                            else if (_otherNames[0].Equals(_otherNames[1]))
                            {
                                return HWConnectorType.MainEqualDiameterCross;
                            }
                        }
                        return HWConnectorType.NoEqualDiameterCross;
                    }
            }

            return HWConnectorType.eOtherFitting;
        }

        /// <summary>
        /// Requires count == other names + 2, except that a count of 1 needs an empty other list;
        /// main and secondary names are always required.
        /// </summary>
        public bool IsValid()
        {
            if (_iConnectorNum < 1)
                return false;

            if (string.IsNullOrEmpty(_mainName) || string.IsNullOrEmpty(_secondaryName))
                return false;

            // For example, a count of 4 with two other names passes, 4 with one fails, and 1 with
            // any other name fails.
            if (_iConnectorNum == 1 ? _otherNames.Count != 0 : _iConnectorNum != _otherNames.Count + 2)
                return false;

            return true;
        }


    }


}
