/*
 * ValidationHelper accepts an empty string, or a whole number from 1 to 2,000,000. The view model
 * loads every grid type in the active document when it is built and preselects the first one. Its
 * Recognition command builds a GridsParam from the stored grid parameters and the selected type's
 * name, then creates the grids through InstanceBuilder inside one transaction group. The window
 * closes only when that succeeds.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Examples: "" returns true with an empty message; "0" and "2000001" fail the range test;
        /// "12.5" fails because int.TryParse rejects it.
        /// </summary>
        public static bool IsWideValid(string value, out string errMessage)
        {
            if (!value.Equals(""))
            {
                if (int.TryParse(value, out int result))
                {
                    if (!(result > 0 && result <= 2000000))
                    {
                        errMessage = "请输入介于1和2000000之间的整数。";
                        return false;
                    }
                }
                else
                {
                    errMessage = "请输入介于1和2000000之间的整数。";
                    return false;
                }
            }

            errMessage = string.Empty;
            return true;
        }
    }

    public class AxisRecognitionViewModel : DevBaseViewModel
    {

        /// <summary>
        /// May be null, in which case Recognition returns without doing anything.
        /// </summary>
        private StructureAPI.ModelParam.GridParam[] gridParams;
        private UIApplication application;

        private List<object> _axisTypeList;

        private Autodesk.Revit.DB.GridType _selectAxisType;

        public AxisRecognitionViewModel(UIApplication uiApplication, StructureAPI.ModelParam.GridParam[] param)
        {
            this.application = uiApplication;
            this.gridParams = param;
            // The list must exist before FilterAxisType calls AddRange on it.
            AxisTypeList = new List<object>();
            FilterAxisType();
        }

        public List<object> AxisTypeList
        {
            get => _axisTypeList;
            set
            {
                if (_axisTypeList == value)
                {
                    return;
                }

                _axisTypeList = value;
                RaisePropertyChanged("AxisTypeList");
            }
        }

        public Autodesk.Revit.DB.GridType SelectAxisType
        {
            get => _selectAxisType;
            set
            {
                if (_selectAxisType == value)
                {
                    return;
                }

                _selectAxisType = value;
                RaisePropertyChanged("SelectAxisType");
            }
        }

        public void FilterAxisType()
        {
            FilteredElementCollector collector = new FilteredElementCollector(application.ActiveUIDocument.Document);
            // WhereElementIsElementType keeps only grid types, not placed grids, so every item
            // casts to GridType below.
            collector.OfClass(typeof(GridType)).WhereElementIsElementType();

            AxisTypeList.AddRange(collector.ToElements().Cast<ElementType>());
            // Requires at least one grid type in the document. An empty list throws at index 0.
            SelectAxisType = AxisTypeList[0] as GridType;
        }

        [Command]
        public void Recognition(object param)
        {
            Window window = param as Window;

            if (window == null || gridParams == null)
            {
                return;
            }

            // The grid type is passed by its name, not by its element id.
            GridsParam gridsParam = new GridsParam(gridParams,
                SelectAxisType.Name);
            Autodesk.Revit.DB.TransactionGroup transactionGroup = new Autodesk.Revit.DB.TransactionGroup
                (application.ActiveUIDocument.Document, "识别轴线");

            try
            {
                transactionGroup.Start();
                InstanceBuilder.CreateGrids(application, gridsParam);
                // Assimilate merges the transactions made inside the group into one undo entry
                // named by the group.
                transactionGroup.Assimilate();
            }
            catch (System.Exception ex)
            {


                // On failure, whatever was already committed is rolled back, the error is shown
                // and the window stays open.
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                {
                    transactionGroup.RollBack();
                }

                TaskDialog.Show("识别轴线", ex.Message);
                return;


            }


            // Reached only when grid creation succeeded.
            window.Close();
        }
    }
}
