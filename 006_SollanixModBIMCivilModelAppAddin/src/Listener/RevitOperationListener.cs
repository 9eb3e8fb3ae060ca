/*
 * Watches a Revit editing session and reports when it should end; the constructor attaches to
 * Idling, DocumentChanged, ViewActivated and an application-level mouse and keyboard hook.
 * DocumentChanged keeps a deduplicated list of element ids added during the session, drops ids as
 * they are deleted and raises ElementChanged; callers read the list through GetAddedElementIds.
 * Ending goes through Finished, set by an Esc with no pending right click, by a view switch, or
 * one tick after CanFinish is set true. The next Idling tick then detaches every handler, disposes
 * the hook and calls Escaped once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Internal.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Gma.System.MouseKeyHook;
using Autodesk.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 基于Revit操作监听（比如：选择图元完成的监听）
    /// </summary>
    public class RevitOperationListener
    {
        
        public delegate void ElementChangedEvent();
        /// <summary>
        /// Esc事件
        /// </summary>
        public delegate void EscapedEvent();
        /// <summary>
        /// Called at most once, on the tick that tears the listener down, and then cleared.
        /// </summary>
        public EscapedEvent Escaped = null;

        /// <summary>
        /// Raised after a change that adds ids and again after one that deletes ids, so one event
        /// can fire it twice; it fires even when every added id was already tracked.
        /// </summary>
        public EscapedEvent ElementChanged = null;

        /// <summary>
        /// Esc budget: it starts with two entries, and a right click or PostEsc2Revit(false)
        /// empties it. An Esc arriving while two are held sets Finished.
        /// </summary>
        protected readonly List<bool> mouseRightClick;

        /// <summary>
        /// Unique by IntegerValue; filled and pruned by DocumentChangedHandler.
        /// </summary>
        protected List<ElementId> addedElemIdList = new List<ElementId>();

        // 记录当前活动的文档
        protected Autodesk.Revit.DB.Document document;

        protected IKeyboardMouseEvents globalHook;

        protected UIApplication uiApp;

        /// <summary>
        /// Backing field of CanFinish, read directly by IdlingHandler.
        /// </summary>
        protected bool canFinish = false;



        /// <summary>
        /// Backing field of Finished.
        /// </summary>
        bool gt;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RevitOperationListener(UIApplication uiApplication)
        {
            // Both flags start false, so teardown waits for an Esc, a view switch or CanFinish.
            Finished = false;
            CanFinish = false;
            uiApp = uiApplication;
            mouseRightClick = new List<bool> { true, true };
            Escaped = null;
            this.document = uiApplication.ActiveUIDocument.Document;
            //取消选择图元状态
            uiApp.Idling += IdlingHandler;
            uiApp.Application.DocumentChanged += DocumentChangedHandler;
            uiApp.ViewActivated += ViewActivated;//防止切换视图

            Subscribe();
        }
        

        public bool Finished
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return gt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gt = value;
            }
        }

        public bool CanFinish
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return canFinish;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting false also clears Finished, cancelling a pending teardown; setting true
                // leaves Finished alone, and IdlingHandler sets it on the next tick.
                canFinish = value;//是否可以结束
                if (!canFinish)
                {
                    Finished = false;
                }
            }
        }

        /// <summary>
        /// 获取添加的元素，可选择在读取后自动清空
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ElementId> GetAddedElementIds(bool clear)
        {
            // Returns a new list, so later changes to the tracked ids do not show up in it.
            List<ElementId> elemIds = new List<ElementId>();
            if (addedElemIdList.Count > 0)
            {
                elemIds.AddRange(addedElemIdList);

                if (clear)
                {
                    this.addedElemIdList.Clear();
                }
            }

            return elemIds;
        }
        /// <summary>
        /// 清空添加的元素
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAdded()
        {
            this.addedElemIdList.Clear();
        }

        /// <summary>
        /// 向revit发送esc指令
        /// </summary>
        /// <param name="needListen">是否需要再继续监听</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PostEsc2Revit(bool needListen)
        {
            // False empties the counter so the next two Esc key-downs the hook sees are absorbed;
            // true leaves it, so an Esc seen while two entries are held still sets Finished.
            if (!needListen)
            {
                mouseRightClick.Clear();
            }
            Sollanix.ModBIM.CivilModel.Utils.Press.PostEscToRevit();
        }

        /// <summary>
        /// 监听Revit菜单项执行后的事件，可取消监听时再释放
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ListenToItemExecuted(EventHandler<RibbonItemExecutedEventArgs> e)
        {
            // ComponentManager.ItemExecuted is a static event that teardown in IdlingHandler does
            // not detach; the caller must pass the same handler to RemoveListenItemExecuted.
            ComponentManager.ItemExecuted += e;
        }
        /// <summary>
        /// 释放监听Revit菜单项执行后的事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveListenItemExecuted(EventHandler<RibbonItemExecutedEventArgs> e)
        {
            ComponentManager.ItemExecuted -= e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DocumentChangedHandler(object sender, DocumentChangedEventArgs e)
        {
            var addedElemIds = e.GetAddedElementIds();
            if (addedElemIds.Count > 0)
            {
                foreach (var id in addedElemIds)
                {
                    // Linear scan comparing IntegerValue, so an id already tracked is not added
                    // again; the cost grows with list size times the number of added ids.
                    var isContains = false;
                    for (var i = 0; i < addedElemIdList.Count; i++)
                    {
                        if (id.IntegerValue == addedElemIdList[i].IntegerValue)
                        {
                            isContains = true;
                            break;
                        }
                    }

                    if (!isContains)
                    {
                        addedElemIdList.Add(id);
                    }
                }


                if (ElementChanged != null)
                {
                    ElementChanged();
                }
            }

            // 实时刷新UI上按键的激活状态。
            var deletedElements = e.GetDeletedElementIds();
            if (deletedElements.Count > 0)
            {
                foreach (var id in deletedElements)
                {
                    // Scanning backwards keeps indices valid after RemoveAt; break suffices
                    // because ids are unique in the list.
                    for(var i = addedElemIdList.Count-1; i >= 0; i--)
                    {
                        if (id.IntegerValue == addedElemIdList[i].IntegerValue)
                        {
                            addedElemIdList.RemoveAt(i);
                            break;
                        }
                    }
                }
                if(ElementChanged != null)
                {
                    ElementChanged();
                }
            }
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ViewActivated(object sender, ViewActivatedEventArgs args)
        {
            // Only a real change of view ends the session: Finished is set directly, and CanFinish
            // true does not clear it, so the next Idling tick tears down.
            if (args.CurrentActiveView != args.PreviousActiveView)
            {
                //视图有切换
                Finished = true;
                CanFinish = true;
                PostEsc2Revit(true);
            }
        }


        /// <summary>
        /// 全局鼠标监听事件函数响应，鼠标的响应事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GlobalHookMouseUpExt(object sender, MouseEventExtArgs e)
        {
            if (e != null && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A right click only empties the counter; unlike BaseListener it sends no Esc and
                // advances nothing.
                mouseRightClick.Clear();//右键被按下时，rightClick变成0
            }
        }

        /// <summary>
        /// 全局键盘监听事件函数响应，键盘的响应事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GlobalHookOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // 27 is the Escape key; with two entries held the Esc sets Finished, otherwise it only
            // adds an entry.
            if (keyEventArgs != null && keyEventArgs.KeyValue == 27)
            {
                if (mouseRightClick.Count < 2)
                {
                    mouseRightClick.Add(true);
                }
                else
                {
                    Finished = true;//执行环境类中的关闭dll
                }
            }
        }

        /// <summary>
        /// 取消之前的监听
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void IdlingHandler(object sender, IdlingEventArgs args)
        {
            // Detaching Idling first makes this branch run once; Escaped is called after every
            // handler and the hook are gone.
            if (Finished)
            {
                uiApp.Idling -= IdlingHandler;
                uiApp.Application.DocumentChanged -= DocumentChangedHandler;
                uiApp.ViewActivated -= ViewActivated;
                Unsubscribe();

                if (Escaped != null)
                {
                    Escaped();
                }

                Escaped = null;
            }
            else
            {
                // CanFinish defers the end by one tick: this tick sets Finished and the next one
                // tears down.
                if (canFinish)
                {
                    Finished = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Subscribe()
        {
            // AppEvents hooks input for this application only.
            globalHook = Hook.AppEvents();
            globalHook.MouseUpExt += GlobalHookMouseUpExt;
            globalHook.KeyDown += GlobalHookOnKeyDown;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Unsubscribe()
        {
            globalHook.MouseUpExt -= GlobalHookMouseUpExt;
            globalHook.KeyDown -= GlobalHookOnKeyDown;

            globalHook.Dispose();
        }
    }
}
