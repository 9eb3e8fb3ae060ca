/*
 * Drives an OK/Cancel dialog for one pile cap type. The constructor keeps the caller's parameter
 * object and a separate working object from ToObjectCopy. OK passes the working object to the
 * original's Clone and closes with a true result. Cancel only closes with a false result.
 * Side-view and plan-view image paths are built from the type's name.
 */
using System.IO;
using System.Windows;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 构建 OkCancelOption ViewModel
    /// </summary>
    public class PileCapRecognitionSettingViewModel : DevBaseViewModel
    {
        private readonly PileCapType currPegStageType;
        private readonly PileCapParamBaseClass originData;
        private readonly PileCapParamBaseClass memoData;

        public PileCapRecognitionSettingViewModel(PileCapType pegStageType, PileCapParamBaseClass pileCapParam)
        {
            MessageBusRegister();
            currPegStageType = pegStageType;
            originData = pileCapParam;
            // Length, Width and SourData all read this working object rather than the caller's, so
            // edits bound to it stay there until OK is pressed.
            memoData = originData.ToObjectCopy();
        }

        /// <summary>
        /// 长度
        /// </summary>
        public double Length => memoData.Length;

        /// <summary>
        /// 侧视图
        /// </summary>
        public string SideViewImagePath => Path.Combine(FolderVisitor.GetDataFolderByName(DataLinks.FolderNames.DataImages), "PileCap", currPegStageType.ToString() + ".png");

        public PileCapParamBaseClass SourData => memoData;

        /// <summary>
        /// 平面视图
        /// </summary>
        public string VerticalViewImagePath => Path.Combine(FolderVisitor.GetDataFolderByName(DataLinks.FolderNames.DataImages), "PileCap", currPegStageType.ToString() + "-second.png");

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width => memoData.Width;

        [Command]
        public void OkButtonClick(object param)
        {
            // A parameter that is not a Window is ignored, so the dialog stays open and Clone is
            // not called.
            if (param is Window window)
            {
                originData.Clone(memoData);
                window.DialogResult = true;
            }
        }

        [Command]
        public void CancelButtonClick(object param)
        {
            if (param is Window window)
            {
                window.DialogResult = false;
            }
        }
    }
}
