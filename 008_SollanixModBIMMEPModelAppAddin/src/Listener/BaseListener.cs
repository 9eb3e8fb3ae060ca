/*
 * Runs a step-by-step CAD picking session in Revit. Building a listener starts it at PickLine,
 * hooks Revit's Idling event and installs in-process mouse and keyboard hooks. On each idle the
 * current step's work runs; a right-click advances Step, and after the step given as lastStepEnum
 * has run, Step becomes EndStep, which removes the handlers. Escape presses can instead stop
 * selection, and the next idle then unhooks and passes every collected style to ShowHiddenLayers.
 * Subclasses supply the prompts and the form step.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Gma.System.MouseKeyHook;
using EventHandler = System.EventHandler;
using Autodesk.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
    public abstract class BaseListener
    {
        #region filed

        /// <summary>
        /// Backing field for Step; assigning Step instead of this field also runs OnStepChanged.
        /// </summary>
        private StepEnum fStep;
        protected UIApplication uiApplication;
        private IKeyboardMouseEvents m_GlobalHook;
        private ListenerStatus status;
        /// <summary>
        /// While true, each idle runs the current step's work; it is cleared by Escape (see
        /// GlobalHookOnKeyDown) or on reaching EndStep.
        /// </summary>
        private bool isSelectionCommand;
        /// <summary>
        /// 用于判断鼠标右键是否被按下,当累计为2时代表外部按下ESC点击选择其他的命令<br/>
        /// </summary>
        protected readonly List<bool> mouseRightClick = new List<bool>() {true,true};
        /// <summary>
        /// After this step's work has run, EnterSelectionState sets Step to EndStep.
        /// </summary>
        private StepEnum lastStep;

        #endregion

        public BaseListener(UIApplication uiApplication, StepEnum lastStepEnum)
        {
            fStep = StepEnum.PickLine;
            this.uiApplication = uiApplication;
            this.lastStep = lastStepEnum;
            LineGraphicsStyles = new List<GraphicsStyle>();
            LabelGraphicsStyles = new List<GraphicsStyle>();
            SpeadLineGraphicsStyles = new List<GraphicsStyle>();
            isSelectionCommand = true;
            this.status = ListenerStatus.lsPrepare;
            // Listening starts here, with no separate start call, and lasts until OnIdling or
            // OnStepChanged removes the handlers.
            uiApplication.Idling += OnIdling;
            Subscribe();
        }

        protected List<GraphicsStyle> LineGraphicsStyles { get; set; }
        protected List<GraphicsStyle> LabelGraphicsStyles { get; set; }
        protected List<GraphicsStyle> SpeadLineGraphicsStyles { get; set; }

        /// <summary>
        /// 状态<br/>
        /// 状态<br/>
        /// </summary>
        /// <returns>
        /// <para>Value is a Sollanix.ModBIM.MEPModel.AppAddin.Listener.ListenerStatus.</para>
        /// <para></para>
        /// <para>状态</para>
        /// <para></para>
        /// </returns>
        public ListenerStatus Status => status;

        /// <summary>
        /// 步骤<br/>
        /// 步骤<br/>
        /// </summary>
        public StepEnum Step
        {
            get => fStep;
            // Calls OnStepChanged on every assignment, even when the value is unchanged.
            set
            {
                fStep = value;
                OnStepChanged(value);
            }
        }

        #region method

        public void OnIdling(object sender, IdlingEventArgs e)
        {
            // The step work runs on Idling, a valid Revit API context, and runs again on each idle
            // until this handler is removed.
            if (isSelectionCommand)
            {
                EnterSelectionState();
            }
            else
            {
                // This branch runs only after Escape cleared the flag, because the EndStep path
                // removes this handler before clearing it. It unhooks and then passes the line,
                // label and SpeadLine styles to ShowHiddenLayers.
                uiApplication.Idling -= OnIdling;
                Unsubscribe();

                List<GraphicsStyle> list = new List<GraphicsStyle>();
                list.AddRange(LineGraphicsStyles);
                list.AddRange(LabelGraphicsStyles);
                list.AddRange(SpeadLineGraphicsStyles);
                CadRecognitionHelper.ShowHiddenLayers(uiApplication, list);
            }
        }

        /// <summary>
        /// 订阅<br/>
        /// </summary>
        private void Subscribe()
        {
            m_GlobalHook = Hook.AppEvents();

            m_GlobalHook.MouseUpExt += GlobalHookMouseUpExt;
            m_GlobalHook.KeyDown += GlobalHookOnKeyDown;
        }

        private void GlobalHookOnKeyDown(object sender, System.Windows.Forms.KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs != null)
            {
                if (keyEventArgs.KeyValue == (int)System.Windows.Forms.Keys.Escape)
                {

                    // The list starts with two entries and a right-click empties it. For example:
                    // right-click (0), Esc (1), Esc (2), and a third Esc stops selection. Before
                    // any right-click, the first Escape stops it.
                    if (mouseRightClick.Count < 2)
                    {
                        mouseRightClick.Add(true);
                    }
                    else
                    {
                        isSelectionCommand = false;
                    }
                }
            }
        }

        /// <summary>
        /// 取消订阅<br/>
        /// 取消订阅<br/>
        /// </summary>
        
        public void Unsubscribe()
        {
            m_GlobalHook.MouseUpExt -= GlobalHookMouseUpExt;
            m_GlobalHook.KeyDown -= GlobalHookOnKeyDown;
            // Subscribe is called only from the constructor, so once the hook is disposed this
            // listener receives no more input.
            m_GlobalHook.Dispose();
        }

        /// <summary>
        /// 进入选择状态<br/>
        /// 进入选择状态<br/>
        /// </summary>
        protected void EnterSelectionState()
        {
            EachStepToDo();

            // The current step runs first, then the end check: with lastStep = ShowForm, the form
            // is shown and then Step becomes EndStep.
            if (Step == lastStep)
            {
                Step = StepEnum.EndStep;
            }
        }


        /// <summary>
        /// 每步要做的事，没有继续枚举<br/>
        /// 每步要做的事，没有继续枚举<br/>
        /// </summary>
        protected virtual void EachStepToDo()
        {
            switch (Step)
            {
                case StepEnum.PickLine:
                    var hint = GetHint();
                    // Step changes only on right-click, so this runs again on every idle until
                    // then, and each run appends its styles.
                    LineGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint, uiApplication));
                    break;
                case StepEnum.PickLabel:
                    var hint1 = GetHint();
                    LabelGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint1, uiApplication));
                    break;
                case StepEnum.ShowForm:
                    ShowForm();//显示FORM
                    break;
                default:
                    break;
            }
        }


        protected virtual void ShowForm()
        {
            
        }

        /// <summary>
        /// 生成提示<br/>
        /// 生成提示<br/>
        /// </summary>
        /// <returns>
        /// <para>Value is a system.string.</para>
        /// <para></para>
        /// <para>提示</para>
        /// <para></para>
        /// </returns>

        protected virtual string GetHint()
        {
            return string.Empty;
        }
        protected virtual void GlobalHookMouseUpExt(object sender, MouseEventExtArgs e)
        {
            if (e != null && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                mouseRightClick.Clear();
                Press.PostEscToRevit();
                // Right-click clears the Escape counter, posts Escape to Revit and advances Step
                // by one enum value, so StepEnum's order sets the step order.
                Step += 1;
            }
        }

        /// <summary>
        /// 步数变化时执行<br/>
        /// 值<br/>
        /// </summary>
        /// <param name="value"></param>
        protected virtual void OnStepChanged(StepEnum value)
        {
            // Any value at or past EndStep ends the session: the handlers are removed and the flag
            // is cleared, without the ShowHiddenLayers call that the Escape path makes.
            if (value >= StepEnum.EndStep)
            {
                uiApplication.Idling -= OnIdling;
                Unsubscribe();
                isSelectionCommand = false;
            }
        }
        #endregion

    }
}
