/*
 * A WPF command that, whenever invoked, opens the tab manager window as a modal dialog, and it
 * always reports itself as executable.
 */
using Sollanix.QUAMEVIK.ToolKit.TabManager.View;
using System;
using System.Windows.Input;

namespace Sollanix.QUAMEVIK.ToolKit.TabManager.Command
{
    public class TabManagerCommand : ICommand
    {
        /// <summary>
        /// This explicit interface event forwards subscribers to the private event, which nothing
        /// in this class raises, so bound controls are never told to re-query CanExecute.
        /// </summary>
        event EventHandler ICommand.CanExecuteChanged //添加Command事件
        {
            add
            {
                CanExecuteChanged += value;
            }
            remove
            {
                CanExecuteChanged -= value;
            }
        }

        private event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) //Command事件是否允许执行
        {
            return true;
        }

        /// <summary>
        /// 实际执行命令并响应
        /// </summary>
        /// <param name="parameter">执行参数</param>
        public void Execute(object parameter) //执行Command命令操作
        {
            // The parameter is ignored, and ShowDialog blocks until the window closes.
            var uiForm = new TabManagerForm();
            uiForm.ShowDialog();
        }


    }
}
