/*
 * Backs a dialog that copies levels and grids from a chosen project document into the active
 * document. Two flags choose what is copied, and CanConfirm needs at least one of them plus a
 * selected project. On OK, the user is warned when the active document already holds levels or
 * grids of a chosen kind. After confirmation, CopyLevels runs before CopyGrids, each in its own
 * transaction with MyFailuresPreprocessor attached. Levels are merged by elevation, while grids
 * replace all existing ones and take their height range from the active document's levels; any
 * failure is shown in a message box and the dialog stays open.
 */
using System;
using System.Windows;
using Sollanix.ModBIM.MEPModel.Utils;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Autodesk.Revit.DB;
using System.Linq;
using static System.String;
using Line = Autodesk.Revit.DB.Line;
using ViewPlanTool = Sollanix.ModBIM.CivilModel.Utils.ViewPlanTool;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class ProjectReferenceViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Target of every copy; SelectedProject is only read from.
        /// </summary>
        private Document activeDoc;
        
        public ProjectReferenceViewModel(List<Document> projs, Document doc)
        {
            // Both kinds are copied by default, and the first project is preselected, or null when
            // the list is null or empty.
            NeedCopyGrid = true;
            NeedCopyLevel = true;
            LinkedProjects = projs;
            activeDoc = doc;
            SelectedProject = LinkedProjects?.FirstOrDefault();
        }
        
        public bool NeedCopyLevel
        {
            get => GetProperty(()=>NeedCopyLevel);
            set
            {
                if (NeedCopyLevel == value)
                    return;
                SetProperty(() => NeedCopyLevel, value);
                // CanConfirm is computed with no setter, so its change notice is raised from every
                // property it depends on.
                RaisePropertyChanged("CanConfirm");
                RaisePropertyChanged("NeedCopyLevel");
            }
        }
        
        public bool NeedCopyGrid
        {
            get => GetProperty(()=>NeedCopyGrid);
            set
            {
                if (NeedCopyGrid == value)
                    return;
                SetProperty(() => NeedCopyGrid, value);
                RaisePropertyChanged("CanConfirm");
                RaisePropertyChanged("NeedCopyGrid");
            }
        }
        
        private List<Document> _linkedProjects;
        public List<Document> LinkedProjects
        {
            get => _linkedProjects;
            private set
            {
                if(_linkedProjects == value)
                    return;
                _linkedProjects = value;
                RaisePropertyChanged("LinkedProjects");
            }
        }

        private Document _selectedProject;
        public Document SelectedProject
        {
            get => _selectedProject;
            set
            {
                if(_selectedProject == value)
                    return;
                _selectedProject = value;
                RaisePropertyChanged("CanConfirm");
                RaisePropertyChanged("SelectedProject");
            }
        }

        /// <summary>
        /// E.g. grids off, levels on and a project selected gives true; both flags off gives false
        /// whatever the selection.
        /// </summary>
        public bool CanConfirm
        {
            get => ( NeedCopyGrid || NeedCopyLevel ) && SelectedProject != null;
        }
        
        #region 按钮响应
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            // The view passes its window as the command parameter; any other parameter is ignored.
            if (param is Window window)
            {
                if (ApplyOkEvent(window))
                {
                    // Setting DialogResult closes the dialog only after a successful copy; after a
                    // failure or a No answer it stays open.
                    window.DialogResult = true;
                }
            }
        }

        private bool ApplyOkEvent(Window form)
        {
            string message = GetApplyMessage();
            // Copies without asking when there is nothing to overwrite; otherwise only a Yes
            // answer goes ahead.
            if (IsNullOrEmpty(message) || 
                (!IsNullOrEmpty(message) && 
                 DXMessageBox.Show(form, message, "参照提示", 
                     MessageBoxButton.YesNo, MessageBoxImage.Question) == 
                 MessageBoxResult.Yes))   //按钮选项为是（默认为否）
            {
                try
                {
                    // Levels must come first, because CopyGrids reads the active document's levels
                    // for the grid heights. Each method commits its own transaction, so copied
                    // levels remain if CopyGrids then fails.
                    CopyLevels();
                    CopyGrids();
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show(form, ex.Message, "参照提示",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    // Any exception from either copy arrives here after that method has rolled
                    // back its own transaction.
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty string when no chosen kind already has elements in the active document;
        /// otherwise it returns a question naming the levels, the grids or both.
        /// </summary>
        private string GetApplyMessage()
        {
            string message = string.Empty;  
            bool needCoveLevel = false;
            bool needCoveGrid = false;
            if (NeedCopyLevel)  //检验当前绘图环境下标高是否为空
            {
                // Existing elements trigger the warning only for a kind that will actually be
                // copied.
                needCoveLevel = (LevelTool.GetAllLevels(activeDoc).Count > 0);
            }
            if (NeedCopyGrid)   //检验当前绘图环境下轴网是否为空
            {
                needCoveGrid = (GridTool.GetAllGrids(activeDoc).Count>0);
            }
            if (needCoveLevel && !needCoveGrid)
            {
                message = "您对当前绘图环境下的标高信息大于0,建议在当前联系中保存图纸！\r\n是否进行标高信息参照？";
            }
            else if (!needCoveLevel && needCoveGrid)
            {
                message = "您对当前绘图环境下的轴网信息大于0,建议在当前联系中保存图纸！\r\n是否进行轴网信息参照？";
            }
            else if (needCoveLevel && needCoveGrid)
            {
                message = "您对当前绘图环境下的标高与轴网信息大于0,建议在当前联系中保存图纸！\r\n是否进行标高与轴网信息参照？";
            }

            return message;
        }

        /// <summary>
        /// Returns false when grid copying is not selected. Any exception is rethrown after the
        /// transaction is rolled back.
        /// </summary>
        private bool CopyGrids()
        {
            if (!NeedCopyGrid)
                return false;
            
            List<Grid> sourceGrids = GridTool.GetAllGrids(SelectedProject);
            List<Grid> targetGrids = GridTool.GetAllGrids(activeDoc);
            
            Transaction tran = new Transaction(activeDoc, "轴网参照");
            //添加警告信息处理程序
            Autodesk.Revit.DB.FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
            // Attached before Start, so the preprocessor applies to every failure raised while
            // grids are deleted and created in this transaction.
            failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
            tran.SetFailureHandlingOptions(failOpt);
            
            try
            {
                tran.Start();
                List<GridType> targetGridTypes = GridTool.GetAllGridTypes(activeDoc);
                // Every existing grid is deleted, so no earlier grid of the active document is
                // kept.
                foreach (var gridTarget in targetGrids)    //删除已有的轴网
                {
                    activeDoc.Delete(gridTarget.Id);
                }
                
                //计算轴网
                List<Level> allLevels = LevelTool.GetAllLevels(activeDoc);
                //所有z方向轴线长度为最低标高向下200mm至最高标高上方200mm
                double extend = MathTool.mmToRevit(200);
                // Throws when the active document has no levels; the rollback below then runs and
                // the error reaches ApplyOkEvent. The first and last entries are taken as lowest
                // and highest, e.g. levels at 0 and 9000 mm give extents from -200 to 9200 mm, in
                // internal units.
                double startHeight = allLevels[0].Elevation - extend;
                double endHeight = allLevels[allLevels.Count-1].Elevation + extend;
                foreach (var gridSrc in sourceGrids){
                    
                    ElementId gridType = null;
                    // Types are matched by name; when nothing matches, gridType stays null and is
                    // passed on as null.
                    string typeName = SelectedProject.GetElement(gridSrc.GetTypeId())?.Name;
                    foreach (var gType in targetGridTypes)
                    {
                        if (gType.Name.Equals(typeName))  //检查轴网类型是否匹配
                        {
                            gridType = gType.Id;
                            break;
                        }
                    }
                    //复制轴网信息
                    Curve cloneCurve = null;
                    bool isArc = gridSrc.IsCurved;
                    if (isArc)
                    {
                        Arc curve = gridSrc.Curve as Arc;
                        if (curve != null)
                        {
                            // Arcs are rebuilt from center, radius, end parameters and axes, and
                            // lines from their end points, with coordinates taken unchanged and no
                            // transform between the documents.
                            cloneCurve = Arc.Create(curve.Center, curve.Radius,
                                curve.GetEndParameter(0), curve.GetEndParameter(1),
                                curve.XDirection, curve.YDirection);
                        }
                    }
                    else
                    {
                        Line line = gridSrc.Curve as Line;
                        if (line != null)
                        {
                            cloneCurve = Line.CreateBound(line.GetEndPoint(0), line.GetEndPoint(1));
                        }
                    }
                    // A grid whose curve is neither an Arc nor a Line is skipped.
                    if (cloneCurve != null)
                    {
                        Grid g = GridTool.CreateGrid(activeDoc, gridSrc.Name,
                            isArc, cloneCurve, gridType);
                        // CreateGrid may return null, and such a grid gets no vertical extents.
                        g?.SetVerticalExtents(startHeight,endHeight);
                    }
                }
                
                tran.Commit();
            }
            catch (Exception ex)
            {
                // Rolled back only while the transaction is still started, then rethrown so that
                // ApplyOkEvent reports the error.
                if (tran.GetStatus() == TransactionStatus.Started){
                    tran.RollBack();
                }
                throw;
            }

            return true;
        }

        
        private void CopyLevels()
        {
            if (!NeedCopyLevel)
                return;
            
            List<Level> sourceLevels = LevelTool.GetAllLevels(SelectedProject);
            List<Level> targetLevels = LevelTool.GetAllLevels(activeDoc);
            
            Transaction tran = new Transaction(activeDoc, "标高参照");
            //添加警告信息处理程序
            Autodesk.Revit.DB.FailureHandlingOptions failOpt = tran.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
            tran.SetFailureHandlingOptions(failOpt);
            
            try
            {
                tran.Start();
                List<LevelType> targetLevelTypes = LevelTool.GetAllLevelTypes(activeDoc);
                // Holds the existing level names plus every name created below, so two source
                // levels with the same name still end up with distinct names.
                List<string> levelNameList = targetLevels.Select(lev => lev.Name).ToList();
                foreach (var levSrc in sourceLevels){
                    ElementId levelType = null;
                    string typeName = SelectedProject.GetElement(levSrc.GetTypeId())?.Name;
                    foreach (var gType in targetLevelTypes)
                    {
                        if (gType.Name.Equals(typeName))  //检查标高类型是否匹配
                        {
                            levelType = gType.Id;
                            break;
                        }
                    }
                    Level levTarget = null;
                    // A source level whose elevation CompareValue reports equal to an existing
                    // level (tolerance 0.0001) creates nothing, and the existing level keeps its
                    // name and type.
                    foreach (var hlev in targetLevels){
                        if (MathCalcFunc.CompareValue(hlev.Elevation, levSrc.Elevation, 0.0001) == 0){
                            levTarget = hlev;
                            break;
                        }
                    }
                    if (levTarget == null){
                        string levelName = levSrc.Name;
                        //检查名称相同则重新生成名称
                        if (levelNameList.IndexOf(levelName) >= 0)
                            levelName = GetUniqueName(levelName, levelNameList, "_");
                        levelNameList.Add(levelName);
                        //创建新的Level
                        levTarget = LevelTool.CreateLevel(activeDoc, levelName, levSrc.Elevation, levelType);
                        
                        if(levTarget != null){
                            //创建平面对应视图
                            ViewPlanTool.CreateEngineeringViewPlan(activeDoc, levTarget.Id, levTarget.Name);
                            ViewPlanTool.CreateFloorViewPlan(activeDoc, levTarget.Id, levTarget.Name);
                        }
                    }
                }
                
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran.GetStatus() == TransactionStatus.Started){
                    tran.RollBack();
                }
                throw;
            }
        }

        /// <summary>
        /// Returns oriName when it is not taken; otherwise it appends linkStr and the smallest free
        /// number from 1 to a stem. E.g. "L1" with ["L1", "L1_1"] gives "L1_2"; "L1_3" with
        /// ["L1_3"] gives "L1_1"; "A_B" gives "A_1".
        /// </summary>
        protected string GetUniqueName(string oriName, List<string> nameList, string linkStr)
        {
            if(nameList == null || nameList.Count == 0 || nameList.IndexOf(oriName)<0)
                return oriName;
            string returnStr = oriName;
            
            //获取原始名称的精简版，去掉后续后缀
            string oriStr = oriName;
            int nameIndex = oriName.LastIndexOf(linkStr, StringComparison.Ordinal);
            // The text after the last linkStr is dropped only when linkStr sits past position 0;
            // at position 0 the stem would be empty, so the whole name is kept.
            if (nameIndex > 0)
                oriStr = oriName.Substring(0, nameIndex);
            
            int index = 1;
            if (nameList.Count > 0){
                bool findString = false;
                // Repeats until the candidate matches no entry, raising index by one after each
                // clash.
                while (!findString){
                    findString = true;
                    returnStr = oriStr + linkStr + index;
                    foreach (string str in nameList){
                        if (str.Equals(returnStr)){
                            findString = false;
                            index++;
                            break;
                        }      
                    }
                }
            }
            
            return returnStr;
        }
        
        #endregion

        #region 按钮事件
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            if (param is Window window)
            {
                // Both are cleared on cancel, and each setter raises its change notice.
                LinkedProjects = null;
                SelectedProject = null;
                window.DialogResult = false;
            }
        }
        #endregion
    }
}
