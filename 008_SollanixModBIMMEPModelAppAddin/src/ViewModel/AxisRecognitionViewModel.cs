/*
 * Lets the user pick a grid type for already recognized grid parameters and then creates the
 * grids. The constructor keeps the GridParam array and fills AxisTypeList with every grid type in
 * the active document, selecting the first. Recognition wraps the stored parameters with the
 * selected type's name, passes them to InstanceBuilder.CreateGrids and closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System.Windows;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;
using DevExpress.Mvvm.DataAnnotations;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class AxisRecognitionViewModel : DevBaseViewModel
    {
        #region ' Fields 

        /// <summary>
        /// 轴网参数
        /// </summary>
        private GridParam[] gridParams;
        /// <summary>
        /// 应用程序
        /// </summary>
        private UIApplication application;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uiApplication"></param>
        /// <param name="param"></param>
        public AxisRecognitionViewModel(UIApplication uiApplication, GridParam[] param)
        {
            application = uiApplication;
            gridParams = param;
            // The list must exist before FilterAxisType runs, because that method adds to it
            // instead of assigning a new list.
            AxisTypeList = new List<object>();
            FilterAxisType();
        }

        #region ' Function ListProperty '

        /// <summary>
        /// 轴线类型
        /// </summary>
        public List<object> AxisTypeList
        {
            get => _AxisTypeList;
            set
            {
                if (_AxisTypeList == value)
                {
                    return;
                }
                _AxisTypeList = value;
                RaisePropertyChanged(() => AxisTypeList);
            }
        }

        /// <summary>
        /// 轴网类型
        /// </summary>
        public GridType SelectAxisType
        {
            get => _SelectAxisType;
            set
            {
                if (_SelectAxisType == value)
                {
                    return;
                }
                _SelectAxisType = value;
                RaisePropertyChanged(() => SelectAxisType);
            }
        }
        private List<object> _AxisTypeList;
        private GridType _SelectAxisType;
        #endregion
        
        #region ' Function FilterAxisType '

        /// <summary>
        /// 筛选轴线类型
        /// </summary>
        public void FilterAxisType()
        {
            // Types come from the active UI document of the stored application, not from a
            // document passed in.
            var filterElement= new FilteredElementCollector(application.ActiveUIDocument.Document);
            filterElement.OfClass(typeof(GridType)).WhereElementIsElementType();

            // AddRange fills the list in place, so no AxisTypeList change notification is raised
            // for these items.
            AxisTypeList.AddRange(filterElement.ToElements().Cast<ElementType>());
            // The first type becomes the default, so the document needs at least one grid type.
            SelectAxisType = AxisTypeList[0] as GridType;

        }

        #endregion

        #region ' Function Recognition '

        [DevExpress.Mvvm.DataAnnotations.Command]
        /// <summary>
        /// 开始识别
        /// </summary>
        /// <param name="param"></param>
        public void Recognition(object param)
        {
            // Nothing happens unless the command parameter is the hosting Window, which is needed
            // to close it.
            if(param is  Window window)
            {
                // With no grid parameters, no grids are created and the window stays open.
                if (gridParams != null)
                    {
                        // Only the selected type's name is handed on, not the GridType element
                        // itself.
                        var gridsParam = new GridsParam(gridParams, SelectAxisType.Name);
                        InstanceBuilder.CreateGrids(application, gridsParam);
                        window.Close();
                        
                    }
                }
            }

        #endregion
           
    }
}
