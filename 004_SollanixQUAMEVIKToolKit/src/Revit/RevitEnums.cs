/*
 * Gathers Revit-side value sets: set operations, the shape class of an element, display units,
 * wall kinds and section shapes. It also adds a selection filter with an ExecuteAll flag. Several
 * enums give one number more than one name, so code that switches on them may list only one name
 * for each value.
 */
using System.Diagnostics.CodeAnalysis;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows;
using System.Xml.Serialization;
using DevExpress.Mvvm;
using Sollanix.QUAMEVIK.ToolKit.Utils.AdornedControl;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// Union is 0, Intersect 1 and Difference 2; the kIntersect, kDifference and Differ aliases
    /// reuse these numbers rather than adding new operations.
    /// </summary>
    public enum BoolOper
    {
        Union,
        Intersect,
        Difference,
        kIntersect = Intersect,
        kDifference = Difference,
        Differ = Difference
    }

    public enum ElementShapeType
    {
        stPoint,
        stLine,
        stArea,
        stOther
    }

    /// <summary>
    /// Units take implicit values from 0 in declared order, for example UNDEFINED 0, METERS 8,
    /// SQUARE_METERS 15; inserting a unit renumbers every unit after it.
    /// </summary>
    public enum HyDisplayUnitType
    {
        UNDEFINED,              // 用户自定义单位
        COUNT,                  // 数量
        KILOGRAMS,              // 公斤

        TONNES,                 // 吨

        DECIMAL_FEET,           // 英尺
        DECIMAL_INCHES,         // 英寸
        FEET_FRACTIONAL_INCHES,
        FRACTIONAL_INCHES,      // 英寸

        METERS,                 // 米
        DECIMETERS,             // 分米
        CENTIMETERS,            // 厘米
        MILLIMETERS,            // 毫米
        METERS_CENTIMETERS,

        SQUARE_FEET,            // 平方英尺
        SQUARE_INCHES,          // 平方英寸
        SQUARE_METERS,          // 平方米
        SQUARE_CENTIMETERS,     // 平方厘米
        SQUARE_MILLIMETERS,     // 平方毫米

        ACRES,
        HECTARES,

        CUBIC_YARDS,
        CUBIC_FEET,
        CUBIC_INCHES,
        CUBIC_METERS,
        CUBIC_CENTIMETERS,
        CUBIC_MILLIMETERS,

        LITERS,
        GALLONS_US,

        CUSTOM,

        /// <summary>
        /// Equals SQUARE_METERS (15), so comparisons treat both names as one unit.
        /// </summary>
        DUT_SQUARE_METERS = SQUARE_METERS
    }

    /// <summary>
    /// Extends Revit's ISelectionFilter with one settable ExecuteAll flag; implementers still
    /// supply the element and reference checks that ISelectionFilter requires.
    /// </summary>
    public interface ILogicalCombinationFilter : ISelectionFilter
    {
        bool ExecuteAll { get; set; }
    }

    public enum InterWallType
    {
        Architecture,
        Structural,
        Both,
    }

    /// <summary>
    /// Undefined is 0, so a field that is never assigned reads as Undefined rather than as a real
    /// shape.
    /// </summary>
    public enum QcSectionType
    {
        Undefined,
        Rectangle,
        Abnormities,
        Round,
    }
}
