using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Runtime.CompilerServices;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 命令基类
    /// </summary>
    public class BaseCommand : IExternalCommand
    {
        /// <summary>
        /// 调用实现方法
        /// </summary>
        /// <param name="commandData">
        /// The command Data.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="elements">
        /// The elements.
        /// </param>
        /// <returns>
        /// The <see cref="Result"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Every derived command runs through here, so any exception escaping DoExecute becomes
            // Result.Failed. The message is never filled in.
            try
            {
                return this.DoExecute(commandData, ref message, elements);
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }

        /// <summary>
        /// 为重写方法
        /// </summary>
        /// <param name="commandData">
        /// The command Data.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="elements">
        /// The elements.
        /// </param>
        /// <returns>
        /// The <see cref="Result"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The default does nothing and succeeds. Subclasses override it.
            return Result.Succeeded;
        }
    }
}
