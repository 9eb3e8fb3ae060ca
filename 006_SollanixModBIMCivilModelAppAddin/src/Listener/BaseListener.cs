/*
 * Holds a step-driven picking session for CAD recognition. The constructor hooks Revit's Idling
 * event plus an application-level mouse and keyboard hook, and each Idling tick runs the current
 * step: picking line styles, picking label styles or calling the subclass's ShowForm. A right
 * click posts Esc to Revit and advances Step; once the last step given to the constructor has run,
 * or Step reaches EndStep, the session unhooks itself. An Esc with no pending right click instead
 * ends selection, and the next tick unhooks and passes the picked layers to the layer helper.
 * Subclasses supply prompts through GetHint and the final action through ShowForm.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Autodesk.Revit.UI;
using Gma.System.MouseKeyHook;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 单一图元识别监听
    /// </summary>
    public abstract class BaseListener
    {
        /// <summary>
        /// Used as an Esc budget rather than a click log: it starts with two entries and a right
        /// click empties it. Each Esc either adds an entry while fewer than two are held or, once
        /// two are held, ends selection.
        /// </summary>
        protected readonly List<bool> mouseRightClick;

        protected Autodesk.Revit.UI.UIApplication uiApplication;

        StepEnum fStep = StepEnum.PickLine;

        /// <summary>
        /// Checked on every Idling tick; once false, the next tick tears the session down instead
        /// of running a step.
        /// </summary>
        bool isSelectionCommand = true;//是否为选择操作

        private StepEnum lastStep;//最后一步

        private IKeyboardMouseEvents m_GlobalHook;

        ListenerStatus status;//执行环境状态

        List<GraphicsStyle> gu;

        List<GraphicsStyle> gv;

        List<GraphicsStyle> gw;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseListener(Autodesk.Revit.UI.UIApplication uiApplication, StepEnum lastStepEnum)
        {
            this.uiApplication = uiApplication;
            lastStep = lastStepEnum;
            LineGraphicsStyles = new List<GraphicsStyle>();
            LabelGraphicsStyles = new List<GraphicsStyle>();
            SpeadLineGraphicsStyles = new List<GraphicsStyle>();
            // Two entries up front mean an Esc pressed before any right click ends the session
            // immediately.
            mouseRightClick = new List<bool> { true, true };
            status = ListenerStatus.lsPrepare;
            uiApplication.Idling += OnIdling;

            Subscribe();

        }
        //执行状态
        public ListenerStatus Status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return status;
            }
        }

        //操作状态
        public StepEnum Step
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fStep;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fStep = value;

                // Every assignment, including Step += 1 from the mouse hook, goes through
                // OnStepChanged.
                OnStepChanged(value);
            }
        }

        /// <summary>
        /// 本次已选择的图元标题标注集合
        /// </summary>
        protected List<GraphicsStyle> LabelGraphicsStyles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return gu;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gu = value;
            }
        }

        /// <summary>
        /// 本次已选择的图元图层
        /// </summary>
        protected List<GraphicsStyle> LineGraphicsStyles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return gv;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gv = value;
            }
        }

        /// <summary>
        /// 本次已选择的实线图层
        /// </summary>
        protected List<GraphicsStyle> SpeadLineGraphicsStyles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return gw;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gw = value;
            }
        }

        /// <summary>
        /// Revit->Idling,会调起，进行选择状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnIdling(object sender, IdlingEventArgs e)
        {
            if (isSelectionCommand)//如果是选择状态时，进入选择状态
            {
                EnterSelectionState();
            }
            else
            {
                // Teardown path reached after an Esc ended selection; detaching from Idling first
                // means this branch runs only once.
                uiApplication.Idling -= OnIdling;
                Unsubscribe();//取消监听

                var gs = new List<GraphicsStyle>();
                gs.AddRange(LineGraphicsStyles);
                gs.AddRange(LabelGraphicsStyles);
                gs.AddRange(SpeadLineGraphicsStyles);
                CadRecognitionHelper.ShowHiddenLayers(uiApplication, gs);
            }
        }

        /// <summary>
        /// 退订事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unsubscribe()
        {
            m_GlobalHook.MouseUpExt -= GlobalHookMouseUpExt;
            m_GlobalHook.KeyDown -= GlobalHookOnKeyDown;
            // Subscribe runs only from the constructor, so after this the listener receives no
            // further mouse or key events.
            m_GlobalHook.Dispose();

        }

        /// <summary>
        /// 循环操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void EachStepToDo()
        {
            // Because Idling fires repeatedly, a picking step runs again on every tick until a
            // right click moves Step on, and each pass appends its picks to the same list.
            switch (Step)
            {
                case StepEnum.PickLine:
                    var hint = GetHint();
                    LineGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint, uiApplication));
                    break;
                case StepEnum.PickLabel:
                    var hint1 = GetHint();
                    LabelGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint1, uiApplication));
                    break;
                case StepEnum.ShowForm:
                    ShowForm();
                    break;
                default:
                    break;

            }
        }


        /// <summary>
        /// 进入选择状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void EnterSelectionState()
        {
            EachStepToDo();

            // The last step's action runs once before EndStep is set; for example, with lastStep
            // PickLine the first tick picks lines and then ends the session without a label step.
            if (Step == lastStep)
            {
                Step = StepEnum.EndStep;
            }
        }

        /// <summary>
        /// 获取提示语
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetHint()
        {
            return string.Empty;
        }

        /// <summary>
        /// 鼠标按下再抬起时事件函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void GlobalHookMouseUpExt(object sender, MouseEventExtArgs e)
        {
            if (e != null && e.Button == MouseButtons.Right)
            {
                // Emptying the counter means the next two Esc key-downs the hook sees are absorbed
                // rather than ending selection.
                mouseRightClick.Clear();
                Sollanix.ModBIM.CivilModel.Utils.Press.PostEscToRevit();
                // Moves to the next StepEnum value; if that is EndStep or beyond, the setter
                // unhooks the session.
                Step += 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnStepChanged(StepEnum value)
        {
            if (value >= StepEnum.EndStep)
            {
                uiApplication.Idling -= OnIdling;
                Unsubscribe();//取消监听
                isSelectionCommand = false;//不是选择状态了
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ShowForm()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GlobalHookOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Key value 27 is the Escape key.
            if (keyEventArgs != null && keyEventArgs.KeyValue == 27)//取消点击
            {
                // With two entries already held this Esc is a cancel; with fewer it only refills
                // the counter.
                if (mouseRightClick.Count < 2) //取消按键结束时，只能执行一次
                {
                    mouseRightClick.Add(true);//增加1次esc监听结果
                }
                else
                {
                    isSelectionCommand = false;//结束监听，用后，后续esc就不再监听了
                }
            }
        }

        /// <summary>
        /// 开启监听
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Subscribe()
        {
            // AppEvents hooks input for this application only, not system-wide.
            m_GlobalHook = Hook.AppEvents();
            m_GlobalHook.MouseUpExt += GlobalHookMouseUpExt;
            m_GlobalHook.KeyDown += GlobalHookOnKeyDown;
        }
    }
}
