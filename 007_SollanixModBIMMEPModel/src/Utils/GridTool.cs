/*
 * Reads grids and grid types from a Revit document and creates a grid from a line or an arc. The
 * getters use a FilteredElementCollector filtered by class and copy the results into lists.
 * CreateGrid changes the document, so it needs an open transaction. It swallows exceptions and
 * returns null when nothing could be created.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;
namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class GridTool
    {
        public static List<Grid> GetAllGrids(Document curDoc)
        {
            //创建收集器         
            FilteredElementCollector categoryCollector = new FilteredElementCollector(curDoc);

            //过滤器     
            categoryCollector.OfClass(typeof(Grid));

            List<Grid> gridList = new List<Grid>();
            foreach(var item in categoryCollector.ToElements())
            {
                gridList.Add(item as Grid);
            }
            return gridList;
        }
        public static List<GridType> GetAllGridTypes(Document document)
        {
            FilteredElementCollector categoryCollector = new FilteredElementCollector(document);
            categoryCollector.OfClass(typeof(GridType));
            List<GridType> gridTypeList = new List<GridType>();
            foreach(var item in categoryCollector.ToElements())
            {
                gridTypeList.Add(item as GridType);
            }
            return gridTypeList;
        }
        /// <summary>
        /// The arc path is taken only when isArc is set and the curve really is an Arc. Otherwise a
        /// Line is required, and any other curve gives null.
        /// </summary>
        public static Grid CreateGrid(Document document, string name,bool isArc, Curve curve, ElementId gridTypeId)
        {
            Grid resultGrid = null;
            try
            {
                if (document != null)
                {
                    if (isArc && curve as Arc != null)
                    {
                        resultGrid = Grid.Create(document, (curve as Arc));
                    }
                    else if (curve as Line != null)
                    {
                        resultGrid = Grid.Create(document, (curve as Line));
                    }
                    if (resultGrid != null)
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            // The null-conditional call skips the rename when the parameter is not
                            // found.
                            resultGrid.get_Parameter(BuiltInParameter.DATUM_TEXT)?.Set(name);
                        }
                        if (gridTypeId != null)
                        {
                            // Setting this parameter changes the new grid's type to gridTypeId.
                            resultGrid.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM)?.Set(gridTypeId);
                        }
                    }
                }
            }
            catch(Exception)
            {

            }
            // If a parameter set throws after the grid is created, that grid is still returned.
            return resultGrid;
        }
    }
}
