/*
 * Extends the base recognition item with the spray-system settings chosen for one recognised
 * element, such as system and head family choices, rise and drop settings with their offsets, and
 * counts. Each property raises only its own change notification, and only when the value actually
 * differs. None of these setters raise Error. The inherited indexer covers only Name, Size and the
 * two migrations, so none of these settings is checked through IDataErrorInfo.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem
{
    /// <summary>
    /// 喷洒系统识别ViewModel
    /// </summary>
    public class SpraySystemRecognitionViewModelItem : RecognitionBaseViewModelItem
    {

        /// <summary>
        /// Passes the generator to the base class, so the item gets a new Id and starts with size
        /// editing enabled.
        /// </summary>
        public SpraySystemRecognitionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {

        }

        /// <summary>
        /// These offsets are whole numbers, unlike the double TopMigration and BottomMigration, so
        /// fractional values cannot be stored.
        /// </summary>
        private int downSpreadOffset;
        /// <summary>
        /// 下降偏移
        /// </summary>
        public int DownSpreadOffset
        {
            get
            {
                return downSpreadOffset;
            }
            set
            {
                if (downSpreadOffset == value) return;
                downSpreadOffset = value;
                this.RaisePropertyChanged(nameof(DownSpreadOffset));
            }
        }

        /// <summary>
        /// Stored and notified independently of the inherited Count and of SpreadCount. Setting one
        /// never changes the others.
        /// </summary>
        private int pipeCount;
        /// <summary>
        /// 喷头数量
        /// </summary>
        public int PipeCount
        {
            get
            {
                return pipeCount;
            }
            set
            {
                if (pipeCount == value) return;
                pipeCount = value;
                this.RaisePropertyChanged(nameof(PipeCount));
            }
        }

        /// <summary>
        /// The chosen option is held as text. Because the check is ordinal, a change in letter case
        /// alone counts as a new value and notifies.
        /// </summary>
        private string selectDownSpreadType;
        /// <summary>
        /// 下降设置
        /// </summary>
        public string SelectDownSpreadType
        {
            get
            {
                return selectDownSpreadType;
            }
            set
            {
                if (string.Equals(selectDownSpreadType, value, StringComparison.Ordinal)) return;
                selectDownSpreadType = value;
                this.RaisePropertyChanged(nameof(SelectDownSpreadType));
            }
        }

        private string selectPipeFamilyType;
        /// <summary>
        /// 喷洒头类型
        /// </summary>
        public string SelectPipeFamilyType
        {
            get
            {
                return selectPipeFamilyType;
            }
            set
            {
                if (string.Equals(selectPipeFamilyType, value, StringComparison.Ordinal)) return;
                selectPipeFamilyType = value;
                this.RaisePropertyChanged(nameof(SelectPipeFamilyType));
            }
        }

        private string selectSpraySystemType;
        /// <summary>
        /// 喷洒系统类型
        /// </summary>
        public string SelectSpraySystemType
        {
            get
            {
                return selectSpraySystemType;
            }
            set
            {
                if (string.Equals(selectSpraySystemType, value, StringComparison.Ordinal)) return;
                selectSpraySystemType = value;
                this.RaisePropertyChanged(nameof(SelectSpraySystemType));
            }
        }

        private string selectUpSpreadType;
        /// <summary>
        /// 上升设置
        /// </summary>
        public string SelectUpSpreadType
        {
            get
            {
                return selectUpSpreadType;
            }
            set
            {
                if (string.Equals(selectUpSpreadType, value, StringComparison.Ordinal)) return;
                selectUpSpreadType = value;
                this.RaisePropertyChanged(nameof(SelectUpSpreadType));
            }
        }

        /// <summary>
        /// This offset is separate from TopMigration and BottomMigration and does not go through
        /// their -1000 to 10000 range check.
        /// </summary>
        private int sprayPipeOffset;
        /// <summary>
        /// 偏移量
        /// </summary>
        public int SprayPipeOffset
        {
            get
            {
                return sprayPipeOffset;
            }
            set
            {
                if (sprayPipeOffset == value) return;
                sprayPipeOffset = value;
                this.RaisePropertyChanged(nameof(SprayPipeOffset));
            }
        }

        private int spreadCount;
        /// <summary>
        /// 喷淋头数量
        /// </summary>
        public int SpreadCount
        {
            get
            {
                return spreadCount;
            }
            set
            {
                if (spreadCount == value) return;
                spreadCount = value;
                this.RaisePropertyChanged(nameof(SpreadCount));
            }
        }

        /// <summary>
        /// Plain text with no emptiness check, unlike the inherited Name, which the indexer rejects
        /// when empty.
        /// </summary>
        private string systemName;
        /// <summary>
        /// 系统名
        /// </summary>
        public string SystemName
        {
            get
            {
                return systemName;
            }
            set
            {
                if (string.Equals(systemName, value, StringComparison.Ordinal)) return;
                systemName = value;
                this.RaisePropertyChanged(nameof(SystemName));
            }
        }

        private int upSpreadOffset;
        /// <summary>
        /// 上升偏移
        /// </summary>
        public int UpSpreadOffset
        {
            get
            {
                return upSpreadOffset;
            }
            set
            {
                if (upSpreadOffset == value) return;
                // The integer equality check means reassigning the same offset raises no
                // notification.
                upSpreadOffset = value;
                this.RaisePropertyChanged(nameof(UpSpreadOffset));
            }
        }
    }
}
