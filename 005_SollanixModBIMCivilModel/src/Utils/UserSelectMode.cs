/*
 * Holds two separate helpers. UserSelectMode carries the settings for an interactive pick: pick
 * mode, an optional element or CAD-block filter, a maximum count, a highlight mode and an optional
 * chained secondary selection. ViewPlanTool finds or creates plan views on a level:
 * CreateEngineeringViewPlan and CreateFloorViewPlan first reuse a matching view through
 * GetViewPlan, then create one from a view family type with a fixed name through CreateViewPlan,
 * and return null on any failure.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class UserSelectMode
    {
        /// <summary>
        /// Each constructor sets the mode it receives here to non-primary, so an object used as
        /// both a primary and a secondary ends up non-primary.
        /// </summary>
        public UserSelectMode SecondarySelect { get; set; }

        /// <summary>
        /// All constructors default this to 999999 when no limit is passed.
        /// </summary>
        public uint MaxSelectNum { get; set; }

        public HighLightMode SelectHightLightMode { get; set; }

        public bool IsClearFirstWhenSecondSelectOk { get; set; }

        public bool IsPrimarySelect { get; set; }

        /// <summary>
        /// Set only by the constructor that takes a CadBlockSelectionFilter; the other constructors
        /// leave it null.
        /// </summary>
        public CadBlockSelectionFilter _cadselectFilter;

        public PickMode _pickMode;

        /// <summary>
        /// Set only by the constructor that takes a CommSelectionFilter; the other constructors
        /// leave it null.
        /// </summary>
        public CommSelectionFilter _selectFilter;

        public UserSelectMode(PickMode pickmode, uint iMaxSelectNum = 999999, UserSelectMode secondarySelect = null, bool bClearFirstWhenSecondSelectOk = true, HighLightMode hmode = HighLightMode.ELEMENT)
        {
            _pickMode = pickmode;
            MaxSelectNum = iMaxSelectNum;
            IsPrimarySelect = true;
            SecondarySelect = secondarySelect;
            if (SecondarySelect != null)
            {
                SecondarySelect.IsPrimarySelect = false;
            }
            IsClearFirstWhenSecondSelectOk = bClearFirstWhenSecondSelectOk;
            SelectHightLightMode = hmode;
        }
        public UserSelectMode(PickMode pickmode, CommSelectionFilter filter, uint iMaxSelectNum = 999999, UserSelectMode secondarySelect = null, bool bClearFirstWhenSecondSelectOk = true, HighLightMode hmode = HighLightMode.ELEMENT)
        {
            _pickMode = pickmode;
            _selectFilter = filter;
            MaxSelectNum = iMaxSelectNum;
            IsPrimarySelect = true;
            SecondarySelect = secondarySelect;
            if (SecondarySelect != null)
            {
                SecondarySelect.IsPrimarySelect = false;
            }
            IsClearFirstWhenSecondSelectOk = bClearFirstWhenSecondSelectOk;
            SelectHightLightMode = hmode;

            if (filter != null)
            {
                // The first two cases fall through to the third, so the point, face and
                // point-on-element modes all switch the filter to accept references. Other modes
                // leave the filter as given.
                switch (pickmode)
                {
                    case PickMode.ePickObjectPointElement:

                    case PickMode.ePickPoint:

                    case PickMode.ePickFace:
                        filter.SetAllowReference(true);
                        break;
                    default:
                        break;
                }
            }

        }
        /// <summary>
        /// Unlike the CommSelectionFilter overload, this constructor makes no pick-mode-specific
        /// change to the CAD filter.
        /// </summary>
        public UserSelectMode(PickMode pickmode, CadBlockSelectionFilter cadselectFilter,uint iMaxSelectNum = 999999, UserSelectMode secondarySelect = null, bool bClearFirstWhenSecondSelectOk = true, HighLightMode hmode = HighLightMode.ELEMENT)
        {
            _pickMode = pickmode;
            MaxSelectNum = iMaxSelectNum;
            _cadselectFilter = cadselectFilter;
            IsPrimarySelect = true;
            SecondarySelect = secondarySelect;
            if (SecondarySelect != null)
            {
                SecondarySelect.IsPrimarySelect = false;
            }
            IsClearFirstWhenSecondSelectOk = bClearFirstWhenSecondSelectOk;
            SelectHightLightMode = hmode;
        }
    }

    public class ViewPlanTool
    {
        /// <summary>
        /// Returns an existing engineering plan on the level with this exact name, or creates one
        /// from the first ViewFamilyType named "工程平面". Returns null when document or levelId is
        /// null, when no such type exists, or when anything throws. Creating a view needs an open
        /// transaction, which the caller must hold.
        /// </summary>
        public static ViewPlan CreateEngineeringViewPlan(Document document, ElementId levelId, string name)
        {
            if (document != null && levelId != null)
            {
                try
                {
                    ViewPlan viewPlanTemp = GetViewPlan(document, ViewType.EngineeringPlan, levelId, name);
                    if (viewPlanTemp != null)
                    {
                        return viewPlanTemp;
                    }

                    // create engineering view plan
                    List<Element> ePlanElements = new FilteredElementCollector(document).OfClass(typeof(ViewFamilyType)).ToList();
                    ePlanElements = ePlanElements.Where(temp => temp.Name.Equals("工程平面")).ToList();
                    if (ePlanElements.Count > 0)
                    {
                        return CreateViewPlan(document, ePlanElements.First().Id, levelId, name);
                    }
                }
                catch (Exception E)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Same flow as CreateEngineeringViewPlan, but for floor plans and the view family type
        /// named "楼层平面".
        /// </summary>
        public static ViewPlan CreateFloorViewPlan(Document document, ElementId levelId, string name)
        {
            if (document != null && levelId != null)
            {
                try
                {
                    ViewPlan viewPlanTemp = GetViewPlan(document, ViewType.FloorPlan, levelId, name);
                    if (viewPlanTemp != null)
                    {
                        return viewPlanTemp;
                    }

                    // create floor view plan
                    List<Element> fPlanElements = new FilteredElementCollector(document).OfClass(typeof(ViewFamilyType)).ToList();
                    fPlanElements = fPlanElements.Where(temp => temp.Name.Equals("楼层平面")).ToList();
                    if (fPlanElements.Count > 0)
                    {
                        return CreateViewPlan(document, fPlanElements.First().Id, levelId, name);
                    }
                }
                catch (Exception E)
                {

                }
            }
            return null;
        }

        public static ViewPlan GetViewPlan(Document document, ViewType viewType, ElementId levelId, string name)
        {
            // check this type of plan exists
            List<Element> viewPlanElements = new FilteredElementCollector(document).OfClass(typeof(ViewPlan)).ToList();
            if (viewPlanElements.Count > 0)
            {
                foreach (Element each in viewPlanElements)
                {
                    ViewPlan viewPlan = each as ViewPlan;
                    // Matches on view type, level id and exact view name, and returns the first
                    // view that matches on all three.
                    if (viewPlan.ViewType == viewType && viewPlan.LevelId.IntegerValue == levelId.IntegerValue && viewPlan.ViewName == name)
                    {
                        return viewPlan;
                    }
                }
            }
            return null;
        }

        private static ViewPlan CreateViewPlan(Document document, ElementId viewFamilyTypeId, ElementId levelId, string name)
        {
            ViewPlan viewPlanTemp = ViewPlan.Create(document, viewFamilyTypeId, levelId);
            // When name is null or empty, the new view keeps the name Revit gives it; otherwise
            // the VIEW_NAME parameter is set to name.
            if (viewPlanTemp != null && !string.IsNullOrEmpty(name))
            {
                Parameter nameParameter = viewPlanTemp.get_Parameter(BuiltInParameter.VIEW_NAME);
                if (nameParameter != null)
                {
                    nameParameter.Set(name);
                }
            }
            return viewPlanTemp;
        }
    }
}
