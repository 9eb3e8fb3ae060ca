/*
 * Runs a Revit dialog for laying post-cast belts along lines the user sketches. The constructor
 * restores the last options from the PostCastBeltSettingDada singleton, posts Revit's sketch-plane
 * command and wires a RevitOperationListener, so escapes and model changes call back into this
 * class. Checkbox changes rebuild the list of element type names that the belts cross, and items
 * that remain keep their selection. Generate posts an Esc and raises an external event; Revit then
 * calls Execute in its API context, which saves the options, builds a belt for each gathered
 * parameter, deletes the sketched lines as one undo step and posts the sketch command again. An
 * escape from Revit sets finished, raises the same event once more so Execute only cleans up, and
 * closes the form.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using Autodesk.Internal.Windows;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public partial class PostCastBeltSettingViewModel : DevBaseViewModel, IExternalEventHandler
    {
        /// <summary>
        /// Created with this instance as handler, so each Raise makes Revit call Execute later.
        /// Both Generate and ExitDispose raise it.
        /// </summary>
        private Autodesk.Revit.UI.ExternalEvent externalEvent;

        /// <summary>
        /// Set by ExitDispose. When true, Execute builds nothing, still deletes the ids in
        /// postCastBeltIdList, and does not post the sketch command again.
        /// </summary>
        private bool finished;

        /// <summary>
        /// The dialog window. FormLoaded captures it, Execute uses it as the owner of its message
        /// box, and ExitDispose closes it. Init and DisposeFinished clear it.
        /// </summary>
        private Window form;

        /// <summary>
        /// Set only to false in this class. While it is false, DisposeFinished posts its two Esc
        /// presses to Revit.
        /// </summary>
        private bool isForced;

        private PouringBeltModeling modeling;

        /// <summary>
        /// Refilled on every Execute with the type names of the items the user ticked.
        /// </summary>
        private List<string> needArrangedTypeNames;

        /// <summary>
        /// Ids removed by Execute's cleanup transaction. The list is emptied after every Execute,
        /// whether or not the delete succeeded.
        /// </summary>
        private List<ElementId> postCastBeltIdList;

        /// <summary>
        /// Stays null when Init cannot post the sketch-plane command, which is why most callers
        /// test it first.
        /// </summary>
        private RevitOperationListener revitListener;

        /// <summary>
        /// The sketch-plane command that Init posts. It is posted again after each Execute that is
        /// not final, so the user can draw the next lines.
        /// </summary>
        private RevitCommandId rvtCommandId = null;

        private Document rvtDocument;

        private UIApplication uiApplication;

        private ObservableCollection<ArrangeableElementTypeItem> _arrangeableElementTypeItems;

        /// <summary>
        /// Width in millimetres. GetParam copies it to SplitWidth, and GenerateSplitSides converts
        /// half of it with mmToRevit.
        /// </summary>
        private int _postCastBeltWidth;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostCastBeltSettingViewModel(UIApplication uiApp)
        {
            this.uiApplication = uiApp;
            this.rvtDocument = uiApp.ActiveUIDocument.Document;
            // Execute writes these options back to the same singleton, so the dialog reopens with
            // the previous choices.
            this.IsCurrentFloor = PostCastBeltSettingDada.Instance().IsCurrentFloor;
            this.IsCheckWall = PostCastBeltSettingDada.Instance().IsCheckWall;
            this.IsCheckBeam = PostCastBeltSettingDada.Instance().IsCheckBeam;
            this.IsCheckBoard = PostCastBeltSettingDada.Instance().IsCheckBoard;
            this.PostCastBeltWidth = PostCastBeltSettingDada.Instance().PostCastBeltWidth;
            this.modeling = new PouringBeltModeling();
            this.ArrangeableElementTypeItems = new ObservableCollection<ArrangeableElementTypeItem>();
            this.needArrangedTypeNames = new List<string>();
            // Registers this object as the event handler. Revit runs Execute only after Raise is
            // called, not inside Raise.
            this.externalEvent = Autodesk.Revit.UI.ExternalEvent.Create(this);
            this.postCastBeltIdList = new List<ElementId>();
            // Init posts the sketch command and creates revitListener. It must run before the
            // ItemExecuted subscription below, which needs the listener.
            this.Init();
            this.isForced = false;
            if (this.revitListener != null)
                this.revitListener.ListenToItemExecuted(new EventHandler<RibbonItemExecutedEventArgs>(ItemExecuted));
        }

        /// <summary>
        /// 浇筑后带中可布置的族类型集合
        /// </summary>
        public ObservableCollection<ArrangeableElementTypeItem> ArrangeableElementTypeItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._arrangeableElementTypeItems;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A reference comparison, so assigning the same collection again raises no
                // notification.
                if (this._arrangeableElementTypeItems == value)
                {
                    return;
                }
                this._arrangeableElementTypeItems = value;
                base.RaisePropertyChanged("ElementTypeItems");
            }
        }

        /// <summary>
          /// 是否同时检索梁
          /// </summary>
        public bool IsCheckBeam
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The value is kept in the base view model's property store, keyed by this
                // property expression.
                return base.GetProperty<bool>(() => this.IsCheckBeam);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this.IsCheckBeam == value)
                {
                    return;
                }
                base.SetProperty<bool>(() => this.IsCheckBeam, value);
                // Searching beams or not changes which elements the belts cross, so the type list
                // is rebuilt before the change is announced.
                this.UpdateNeedDisposeElementType();
                base.RaisePropertyChanged("IsCheckBeam");
            }
        }

        /// <summary>
          /// 是否同时检索板
          /// </summary>
        public bool IsCheckBoard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.GetProperty<bool>(() => this.IsCheckBoard);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this.IsCheckBoard == value)
                {
                    return;
                }
                base.SetProperty<bool>(() => this.IsCheckBoard, value);
                // Including slabs changes the crossed elements, so the type list is rebuilt first.
                this.UpdateNeedDisposeElementType();
                base.RaisePropertyChanged("IsCheckBoard");
            }
        }

        /// <summary>
          /// 是否同时检索墙
          /// </summary>
        public bool IsCheckWall
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.GetProperty<bool>(() => this.IsCheckWall);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this.IsCheckWall == value)
                {
                    return;
                }
                base.SetProperty<bool>(() => this.IsCheckWall, value);
                // Including walls changes the crossed elements, so the type list is rebuilt first.
                this.UpdateNeedDisposeElementType();
                base.RaisePropertyChanged("IsCheckWall");
            }
        }

        /// <summary>
          /// 当前楼层与下一楼层间的浇筑后带
          /// </summary>
        public bool IsCurrentFloor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.GetProperty<bool>(() => this.IsCurrentFloor);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this.IsCurrentFloor == value)
                {
                    return;
                }
                base.SetProperty<bool>(() => this.IsCurrentFloor, value);
                // The floor range changes which elements are searched, so the type list is rebuilt
                // first.
                this.UpdateNeedDisposeElementType();
                base.RaisePropertyChanged("IsCurrentFloor");
            }
        }

        /// <summary>
        /// 浇筑后带宽度
        /// </summary>
        public int PostCastBeltWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._postCastBeltWidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this._postCastBeltWidth == value)
                {
                    return;
                }
                // The width does not affect the type list. It is read only when the belt
                // parameters are built.
                this._postCastBeltWidth = value;
                base.RaisePropertyChanged("PostCastBeltWidth");
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [Command]
        public void DisposeFinished(object param)
        {
            // Dropping the reference stops ExitDispose from calling Close on a window that is
            // already gone.
            this.form = null;
            if (this.revitListener != null && !this.isForced)
            {
                // Two Esc presses are posted to leave the sketch command this dialog started. They
                // are skipped when there is no listener or when isForced is set.
                this.revitListener.PostEsc2Revit(true);
                this.revitListener.PostEsc2Revit(true);
            }
        }

        /// <summary>
        /// 添加条带
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(UIApplication app)
        {
            // Runs in Revit's API context each time externalEvent is raised, after Generate or
            // after ExitDispose has set finished.
            this.needArrangedTypeNames.Clear();
            foreach (ArrangeableElementTypeItem item in this.ArrangeableElementTypeItems)
            {
                if (item.IsSelected)
                    this.needArrangedTypeNames.Add(item.ElementTypeName);
            }
            // The options are saved before generation, so the next dialog starts with these
            // choices even if building fails.
            PostCastBeltSettingDada.Instance().IsCurrentFloor = this.IsCurrentFloor;
            PostCastBeltSettingDada.Instance().IsCheckWall = this.IsCheckWall;
            PostCastBeltSettingDada.Instance().IsCheckBeam = this.IsCheckBeam;
            PostCastBeltSettingDada.Instance().IsCheckBoard = this.IsCheckBoard;
            PostCastBeltSettingDada.Instance().PostCastBeltWidth = this.PostCastBeltWidth;
            List<BuildPostCastBeltParam> paramList = GetParams();
            // The group wraps the generation and deletion transactions, so Assimilate merges them
            // into a single undo step.
            TransactionGroup transactionGroup = new TransactionGroup(this.rvtDocument, "异形分割");
            try
            {
                transactionGroup.Start();
                // Once ExitDispose has set finished, no belts are built; the run only removes the
                // sketched lines.
                if (!this.finished)
                {
                    if (paramList.Count == 0)
                    {
                        // With no parameters nothing is deleted. The sketch command is still
                        // posted again below, so the user can keep drawing.
                        DXMessageBox.Show(form, "请至少选择1条分割线！", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        Transaction transaction = new Transaction(this.rvtDocument, "异形分割");
                        FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                        // MyFailuresPreprocessor handles the failure messages raised on commit.
                        // SetClearAfterRollback(true) discards those failures if the transaction
                        // is rolled back.
                        failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                        failureHandlingOptions.SetClearAfterRollback(true);
                        transaction.SetFailureHandlingOptions(failureHandlingOptions);
                        try
                        {
                            transaction.Start();
                            // Each parameter yields one belt from its split line, the two trimmed
                            // side lines, the elements to cut, its width, suffix and extension.
                            for (int index = 0; index < paramList.Count; ++index)
                            {
                                BuildPostCastBeltParam param = paramList[index];
                                this.modeling.GeneratePouringBelts(param.SplittingElemList, param.SplitLine, param.LeftSplitLine, param.RightSplitLine, param.SplitWidth, param.Suffix, param.ExtendSize);
                            }
                            transaction.Commit();
                        }
                        catch (Exception)
                        {
                            // If a belt throws midway, the transaction is usually still Started,
                            // and committing keeps the belts already built. Only an Error status
                            // rolls back.
                            if (transaction.GetStatus() == TransactionStatus.Started)
                                transaction.Commit();
                            else if (transaction.GetStatus() == TransactionStatus.Error)
                                transaction.RollBack();
                        }
                    }
                }
                // The sketched lines are removed when belts were built or the tool is ending. When
                // there is nothing to build and the tool is not finished, they stay for the next
                // attempt.
                if (this.finished || paramList.Count > 0)
                {
                    // ClearAdded is called on the listener before the sketched lines are deleted.
                    this.revitListener.ClearAdded();
                    Transaction transaction = new Transaction(this.rvtDocument, "删除异形分割线");
                    FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                    failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    failureHandlingOptions.SetClearAfterRollback(true);
                    transaction.SetFailureHandlingOptions(failureHandlingOptions);
                    transaction.Start();
                    try
                    {
                        // If the delete fails it is rolled back, but the ids are still cleared
                        // below, so those lines are not deleted again later.
                        this.rvtDocument.Delete(this.postCastBeltIdList);
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        if (transaction.GetStatus() == TransactionStatus.Started)
                            transaction.RollBack();
                    }
                }
                // Both paths assimilate, so committed work still ends up as one undo step when a
                // later step throws.
                transactionGroup.Assimilate();
            }
            catch (Exception)
            {
                transactionGroup.Assimilate();
            }
            this.postCastBeltIdList.Clear();
            // Posting the sketch command again restarts line drawing for the next batch. Once
            // finished is set it is not posted.
            if (!this.finished)
                this.uiApplication.PostCommand(rvtCommandId);
            // Sets CanFinish back, which Generate cleared before raising the event.
            this.revitListener.CanFinish = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Command]
        public void FormLoaded(object param)
        {
            // The load command passes the window, which is kept as the owner of the message box
            // and as the window ExitDispose closes.
            if (param != null && param is Window)
                this.form = param as Window;
            if (this.revitListener == null)
                return;
            this.revitListener.CanFinish = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Command]
        public void Generate(object param)
        {
            // CanFinish is cleared and one Esc is posted to end the active sketch before Execute
            // runs. Execute sets CanFinish back to true.
            if (this.revitListener != null)
            {
                this.revitListener.CanFinish = false;
                this.revitListener.PostEsc2Revit(false);
            }
            this.externalEvent.Raise();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetName()
        {
            // The identifying name that IExternalEventHandler requires for this handler.
            return "PostCastBeltSettingViewModel";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Command]
        public void SelectAll()
        {
            foreach (ArrangeableElementTypeItem arrangeableElementTypeItem in this.ArrangeableElementTypeItems)
                arrangeableElementTypeItem.IsSelected = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Command]
        public void SelectInvert()
        {
            foreach (ArrangeableElementTypeItem arrangeableElementTypeItem in this.ArrangeableElementTypeItems)
                arrangeableElementTypeItem.IsSelected = !arrangeableElementTypeItem.IsSelected;
        }

        /// <summary>
        /// Trims one belt's two side lines at one end (end 0 when isEnd0 is true) where its split
        /// line meets another belt's split line. An L corner is when the endpoints coincide within
        /// 0.01; a T is when the end lies inside the other line. Parallel and anti-parallel
        /// neighbours (direction tolerance 0.001) are skipped, and the search stops at the first
        /// neighbour that matches. Every exception is swallowed, which leaves the side lines as
        /// GenerateSplitSides offset them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustSideSpliteLines(BuildPostCastBeltParam param, int paramIndex, bool isEnd0, List<BuildPostCastBeltParam> paramList)
        {
            try
            {
                // All three lines are needed to trim; a belt without side lines is left alone.
                if (param == null || param.SplitLine == null || (param.LeftSplitLine == null || param.RightSplitLine == null))
                    return;
                XYZ xyz = isEnd0 ? param.SplitLine.GetEndPoint(0) : param.SplitLine.GetEndPoint(1);
                Line tNewLeftSplitLine = param.LeftSplitLine.Clone() as Line;
                if (tNewLeftSplitLine == null)
                    return;
                // Unbounded copies let the side lines meet beyond their current ends, because the
                // corners of offset lines fall past or short of the sketched endpoint.
                tNewLeftSplitLine.MakeUnbound();
                Line tNewRightSplitLine = param.RightSplitLine.Clone() as Line;
                if (tNewRightSplitLine == null)
                    return;
                tNewRightSplitLine.MakeUnbound();
                for (int index = 0; index < paramList.Count; ++index)
                {
                    if (index != paramIndex)
                    {
                        BuildPostCastBeltParam buildPostCastBeltParam = paramList[index];
                        if (!param.SplitLine.Direction.IsAlmostEqualTo(buildPostCastBeltParam.SplitLine.Direction, 0.001) && !param.SplitLine.Direction.IsAlmostEqualTo(-buildPostCastBeltParam.SplitLine.Direction, 0.001))
                        {
                            XYZ endPoint1 = buildPostCastBeltParam.SplitLine.GetEndPoint(0);
                            XYZ endPoint2 = buildPostCastBeltParam.SplitLine.GetEndPoint(1);
                            bool meetsNeighbourStart = false;
                            bool meetsNeighbourEnd = false;
                            // Neighbour ends that are already trimmed are not matched again, so
                            // each L corner is trimmed once, by whichever belt reaches it first.
                            if (!buildPostCastBeltParam.End0Adjusted && XYZTool.SamePoint(endPoint1, xyz, 0.01))
                            {
                                meetsNeighbourStart = true;
                            }
                            else if (!buildPostCastBeltParam.End1Adjusted && XYZTool.SamePoint(endPoint2, xyz, 0.01))
                            {
                                meetsNeighbourEnd = true;
                            }
                            else
                            {
                                try
                                {
                                    // T case: the end lies on the neighbour's line (projection
                                    // distance within 0.01) but at neither of its endpoints.
                                    IntersectionResult intersectionResult = buildPostCastBeltParam.SplitLine.Project(xyz);
                                    if (intersectionResult != null && MathCalcFunc.SameValue(intersectionResult.Distance, 0.0, 0.01) && (!XYZTool.SamePoint(endPoint1, xyz, 0.01) && !XYZTool.SamePoint(endPoint2, xyz, 0.01)))
                                    {
                                        this.AdjustSideSpliteLinesTShape(param, buildPostCastBeltParam, isEnd0, tNewLeftSplitLine, tNewRightSplitLine);
                                        // The search stops after the T branch whether or not the T
                                        // trim found crossings.
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (meetsNeighbourStart || meetsNeighbourEnd)
                            {
                                try
                                {
                                    Line line1 = buildPostCastBeltParam.LeftSplitLine.Clone() as Line;
                                    if (line1 == null)
                                        continue;
                                    line1.MakeUnbound();
                                    Line line2 = buildPostCastBeltParam.RightSplitLine.Clone() as Line;
                                    if (line2 == null)
                                        continue;
                                    line2.MakeUnbound();
                                    IntersectionResultArray results1;
                                    IntersectionResultArray results2;
                                    bool leftMeetsLeft;
                                    // When the two strips meet end to start, their left and right
                                    // sides face the same way, so left meets left. When they meet
                                    // start to start or end to end, one strip runs the other way,
                                    // so left meets the neighbour's right. leftMeetsLeft records which
                                    // pairing was used.
                                    if (isEnd0 && meetsNeighbourEnd || !isEnd0 && meetsNeighbourStart)
                                    {
                                        tNewLeftSplitLine.Intersect(line1, out results1);
                                        tNewRightSplitLine.Intersect(line2, out results2);
                                        leftMeetsLeft = true;
                                    }
                                    else
                                    {
                                        tNewLeftSplitLine.Intersect(line2, out results1);
                                        tNewRightSplitLine.Intersect(line1, out results2);
                                        leftMeetsLeft = false;
                                    }
                                    // Each unbounded pair must cross in exactly one point.
                                    // Otherwise both belts stay unchanged and the loop moves to
                                    // the next neighbour.
                                    if (results1.Size == 1 && results2.Size == 1)
                                    {
                                        // Example: belt A runs (0,0)→(10,0) and belt B runs
                                        // (10,0)→(10,10), each with half width h. A's left side is
                                        // y=h and B's is x=10−h. A's end 1 meets B's start, so
                                        // leftMeetsLeft is true: the left sides meet at (10−h,h)
                                        // and the right sides (y=−h, x=10+h) at (10+h,−h). A's
                                        // sides end at these points and B's start there.
                                        XYZ xyzPoint1 = results1[0].XYZPoint;
                                        XYZ xyzPoint2 = results2[0].XYZPoint;
                                        if (isEnd0)
                                        {
                                            // This belt's end gets the corner points. The far end
                                            // is taken from the current bounded side line, which
                                            // may already be trimmed.
                                            param.End0Adjusted = true;
                                            param.LeftSplitLine = Line.CreateBound(xyzPoint1, param.LeftSplitLine.GetEndPoint(1));
                                            param.RightSplitLine = Line.CreateBound(xyzPoint2, param.RightSplitLine.GetEndPoint(1));
                                        }
                                        else
                                        {
                                            param.End1Adjusted = true;
                                            param.LeftSplitLine = Line.CreateBound(param.LeftSplitLine.GetEndPoint(0), xyzPoint1);
                                            param.RightSplitLine = Line.CreateBound(param.RightSplitLine.GetEndPoint(0), xyzPoint2);
                                        }
                                        // The neighbour gets the same corners at its matching end.
                                        // When leftMeetsLeft is false, xyzPoint1 lies on its right
                                        // side, so the two points swap.
                                        if (meetsNeighbourStart)
                                        {
                                            buildPostCastBeltParam.End0Adjusted = true;
                                            if (leftMeetsLeft)
                                            {
                                                buildPostCastBeltParam.LeftSplitLine = Line.CreateBound(xyzPoint1, buildPostCastBeltParam.LeftSplitLine.GetEndPoint(1));
                                                buildPostCastBeltParam.RightSplitLine = Line.CreateBound(xyzPoint2, buildPostCastBeltParam.RightSplitLine.GetEndPoint(1));
                                            }
                                            else
                                            {
                                                buildPostCastBeltParam.LeftSplitLine = Line.CreateBound(xyzPoint2, buildPostCastBeltParam.LeftSplitLine.GetEndPoint(1));
                                                buildPostCastBeltParam.RightSplitLine = Line.CreateBound(xyzPoint1, buildPostCastBeltParam.RightSplitLine.GetEndPoint(1));
                                            }
                                        }
                                        else
                                        {
                                            buildPostCastBeltParam.End1Adjusted = true;
                                            if (leftMeetsLeft)
                                            {
                                                buildPostCastBeltParam.LeftSplitLine = Line.CreateBound(buildPostCastBeltParam.LeftSplitLine.GetEndPoint(0), xyzPoint1);
                                                buildPostCastBeltParam.RightSplitLine = Line.CreateBound(buildPostCastBeltParam.RightSplitLine.GetEndPoint(0), xyzPoint2);
                                            }
                                            else
                                            {
                                                buildPostCastBeltParam.LeftSplitLine = Line.CreateBound(buildPostCastBeltParam.LeftSplitLine.GetEndPoint(0), xyzPoint2);
                                                buildPostCastBeltParam.RightSplitLine = Line.CreateBound(buildPostCastBeltParam.RightSplitLine.GetEndPoint(0), xyzPoint1);
                                            }
                                        }
                                        // Stop after the first neighbour that produced a corner.
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Trims one belt's end where it meets another belt side-on in a T, leaving the crossing
        /// belt and its adjusted flags unchanged. Each of adjParam's sides is crossed with both of
        /// the neighbour's sides, and the crossing compared as closer to adjParam's far end is
        /// kept. The side then ends at the near face of the crossing belt instead of running
        /// through it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustSideSpliteLinesTShape(BuildPostCastBeltParam adjParam, BuildPostCastBeltParam tempParam, bool isEnd0, Line unboundLeftLine, Line unboundRightLine)
        {
            try
            {
                // The opposite end to the one being trimmed, used as the reference for distances.
                XYZ xyz = isEnd0 ? adjParam.SplitLine.GetEndPoint(1) : adjParam.SplitLine.GetEndPoint(0);
                Line line1 = tempParam.LeftSplitLine.Clone() as Line;
                if (line1 == null)
                    return;
                line1.MakeUnbound();
                Line line2 = tempParam.RightSplitLine.Clone() as Line;
                if (line2 == null)
                    return;
                line2.MakeUnbound();
                IntersectionResultArray results1;
                unboundLeftLine.Intersect(line1, out results1);
                IntersectionResultArray results2;
                unboundLeftLine.Intersect(line2, out results2);
                IntersectionResultArray results3;
                unboundRightLine.Intersect(line1, out results3);
                IntersectionResultArray results4;
                unboundRightLine.Intersect(line2, out results4);
                // All four crossings must exist. If any pair does not meet in exactly one point,
                // the belt is left unchanged.
                if (results1.Size == 1 && results2.Size == 1 && (results3.Size == 1 && results4.Size == 1))
                {
                    // Example: A runs (0,0)→(10,0) and ends inside B along x=10 with half width h.
                    // On A's left side the crossings are at x=10−h and x=10+h; from (0,0) the
                    // point at 10−h is kept. When CompareValue does not return below zero, the
                    // crossing with the neighbour's right side is taken.
                    XYZ xyz2 = MathCalcFunc.CompareValue(xyz.DistanceTo(results1[0].XYZPoint), xyz.DistanceTo(results2[0].XYZPoint), 0.01) < 0 ? results1[0].XYZPoint : results2[0].XYZPoint;
                    XYZ xyz3 = MathCalcFunc.CompareValue(xyz.DistanceTo(results3[0].XYZPoint), xyz.DistanceTo(results4[0].XYZPoint), 0.01) < 0 ? results3[0].XYZPoint : results4[0].XYZPoint;
                    if (isEnd0)
                    {
                        adjParam.End0Adjusted = true;
                        adjParam.LeftSplitLine = Line.CreateBound(xyz2, adjParam.LeftSplitLine.GetEndPoint(1));
                        adjParam.RightSplitLine = Line.CreateBound(xyz3, adjParam.RightSplitLine.GetEndPoint(1));
                    }
                    else
                    {
                        adjParam.End1Adjusted = true;
                        adjParam.LeftSplitLine = Line.CreateBound(adjParam.LeftSplitLine.GetEndPoint(0), xyz2);
                        adjParam.RightSplitLine = Line.CreateBound(adjParam.RightSplitLine.GetEndPoint(0), xyz3);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Listener callback for an escape in Revit; ends the tool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExitDispose()
        {
            try
            {
                // finished must be set before Raise. The queued Execute reads it, so that run only
                // deletes the lines and does not post the sketch command again.
                this.finished = true;
                this.externalEvent.Raise();
                // The callbacks are detached, so later escapes and model changes no longer reach
                // this view model.
                this.revitListener.Escaped = null;
                this.revitListener.ElementChanged = null;
                // A new delegate over the same method and the same instance compares equal to the
                // one subscribed in the constructor, so this removal matches it.
                this.revitListener.RemoveListenItemExecuted(new EventHandler<RibbonItemExecutedEventArgs>(this.ItemExecuted));
                if (this.form == null)
                    return;
                this.form.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds each belt's left and right side lines by offsetting its split line by half the
        /// width, then trims the ends where belts meet. Exceptions are swallowed, which can leave
        /// some belts with untrimmed ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenerateSplitSides(List<BuildPostCastBeltParam> paramList)
        {
            try
            {
                foreach (BuildPostCastBeltParam param in paramList)
                {
                    if (!(param.SplitLine == null))
                    {
                        // Example: split line (0,0)→(5,0) with SplitWidth 300. Z×(5,0,0) gives
                        // (0,5,0), normalised to (0,1,0) and scaled to 150 mm in internal units.
                        // The left side lies 150 mm toward +Y and the right toward −Y, as seen
                        // from above walking from end 0 to end 1.
                        XYZ normalize = XYZ.BasisZ.CrossProduct(param.SplitLine.GetEndPoint(1) - param.SplitLine.GetEndPoint(0)).Normalize() * MathTool.mmToRevit(param.SplitWidth * 0.5);
                        param.LeftSplitLine = Line.CreateBound(param.SplitLine.GetEndPoint(0) + normalize, param.SplitLine.GetEndPoint(1) + normalize);
                        param.RightSplitLine = Line.CreateBound(param.SplitLine.GetEndPoint(0) - normalize, param.SplitLine.GetEndPoint(1) - normalize);
                        // The flags are reset so that every end is considered again on each build.
                        param.End0Adjusted = false;
                        param.End1Adjusted = false;
                    }
                }
                for (int index = 0; index < paramList.Count; ++index)
                {
                    BuildPostCastBeltParam param = paramList[index];
                    // An earlier belt in this loop may already have trimmed this end as its
                    // neighbour, in which case that end is skipped.
                    if (!param.End0Adjusted || !param.End1Adjusted)
                    {
                        if (!param.End0Adjusted)
                            this.AdjustSideSpliteLines(param, index, true, paramList);
                        if (!param.End1Adjusted)
                            this.AdjustSideSpliteLines(param, index, false, paramList);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the parameter for one sketched curve from the current PostCastBeltWidth and the
        /// elements that GetSplittingElemList finds along the line. Non-line curves and any
        /// exception give null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BuildPostCastBeltParam GetParam(Curve bound)
        {
            try
            {
                BuildPostCastBeltParam buildPostCastBeltParam = new BuildPostCastBeltParam();
                buildPostCastBeltParam.SplitWidth = this.PostCastBeltWidth;
                if (bound is Line)
                {
                    buildPostCastBeltParam.SplitLine = bound as Line;
                    buildPostCastBeltParam.SplittingElemList = this.GetSplittingElemList(bound as Line, true);
                }
                else
                    return null;
                return buildPostCastBeltParam;
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init()
        {
            // Resets the per-session state before the sketch starts.
            this.form = null;
            this.finished = false;
            // If the sketch-plane command cannot be found or posted, the method returns early.
            // revitListener then stays null and the dialog runs without listener callbacks.
            RevitCommandId revitCommandId = RevitCommandId.LookupPostableCommandId(PostableCommand.SketchPlane);
            if (revitCommandId == null || !this.uiApplication.CanPostCommand(revitCommandId))
                return;
            this.rvtCommandId = revitCommandId;
            this.uiApplication.PostCommand(revitCommandId);
            this.revitListener = new RevitOperationListener(this.uiApplication);
            // An escape in Revit ends the tool through ExitDispose. Element changes, such as newly
            // drawn lines, refresh the type list.
            this.revitListener.Escaped = new RevitOperationListener.EscapedEvent(this.ExitDispose);
            this.revitListener.ElementChanged = new RevitOperationListener.EscapedEvent(this.UpdateNeedDisposeElementType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ItemExecuted(object sender, RibbonItemExecutedEventArgs e)
        {
            e.Item.Text.Equals("异形分割");
        }

        /// <summary>
        /// Keeps ArrangeableElementTypeItems in step with the type names of the elements the belts
        /// currently cross. The collection is edited in place, so items that stay keep their
        /// IsSelected state. Example: items A,B with crossed types B,C leaves B as it was, removes
        /// A and appends C. Exceptions are swallowed, leaving the list as far as it got.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateNeedDisposeElementType()
        {
            try
            {
                // The first pass collects distinct type names, stacked walls included.
                List<string> stringList = new List<string>();
                List<Element> intersectElementTypes = this.GetPostCastBeltIntersectElementTypes();
                foreach (Element element in intersectElementTypes)
                {
                    string name = this.rvtDocument.GetElement(element.GetTypeId()).Name;
                    if (stringList.IndexOf(name) < 0)
                        stringList.Add(name);
                }
                // Iterating backwards lets items be removed without skipping the one after.
                for (int index = this.ArrangeableElementTypeItems.Count - 1; index >= 0; --index)
                {
                    ArrangeableElementTypeItem arrangeableElementTypeItem = this.ArrangeableElementTypeItems[index];
                    if (stringList.IndexOf(arrangeableElementTypeItem.ElementTypeName) < 0)
                        this.ArrangeableElementTypeItems.Remove(arrangeableElementTypeItem);
                }
                // The list is reused to hold the names already shown, so the next pass adds each
                // missing name once.
                stringList.Clear();
                foreach (ArrangeableElementTypeItem arrangeableElementTypeItem in this.ArrangeableElementTypeItems)
                    stringList.Add(arrangeableElementTypeItem.ElementTypeName);
                ArrangeableElementTypeItem elementTypeItem = null;
                foreach (Element element in intersectElementTypes)
                {
                    if (element is Wall)
                    {
                        Wall wall = element as Wall;
                        // Stacked walls and their members are not added as new items. An existing
                        // item with such a type name survives the removal pass, because the first
                        // pass included them.
                        if (wall.IsStackedWall || wall.IsStackedWallMember)
                            continue;
                    }
                    string name = this.rvtDocument.GetElement(element.GetTypeId()).Name;
                    if (stringList.IndexOf(name) < 0)
                    {
                        stringList.Add(name);
                        elementTypeItem = new ArrangeableElementTypeItem(name);
                        this.ArrangeableElementTypeItems.Add(elementTypeItem);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
