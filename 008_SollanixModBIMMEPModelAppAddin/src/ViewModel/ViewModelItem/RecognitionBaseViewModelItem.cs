/*
 * Holds one recognised element's editable data for data binding and validates it through
 * IDataErrorInfo. Each setter returns early on an equal value and otherwise raises change
 * notifications. When the binding asks the indexer about Name, Size, TopMigration or
 * BottomMigration, the matching check runs and its message is stored in the matching error
 * property. Size text is normalised on assignment so the validator can split on a lowercase x.
 * Subclasses add fields and may override the indexer and ClearUpSize.
 */
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.ComponentModel;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem
{
    /// <summary>
    /// 基础识别类
    /// </summary>
    public class RecognitionBaseViewModelItem : DevBaseViewModel, IDataErrorInfo
    {
        private readonly string error;

        /// <summary>
        /// 共用错误提示语
        /// </summary>
        public string Error
        {
            get { return error; }
        }

        private string nameError;
        /// <summary>
        /// Name错误信息
        /// </summary>
        public string NameError
        {
            get { return nameError; }
            set
            {
                // The comparison is ordinal, so equal text, including null against null, returns
                // without notifying.
                if (string.Equals(nameError, value, StringComparison.Ordinal)) return;
                nameError = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(NameError));
            }
        }

        private string sizeError;
        /// <summary>
        /// Size错误信息
        /// </summary>
        public string SizeError
        {
            get { return sizeError; }
            set
            {
                if (string.Equals(sizeError, value, StringComparison.Ordinal)) return;
                sizeError = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(SizeError));
            }
        }

        private string topMigrationError;
        /// <summary>
        /// TopMigration错误信息
        /// </summary>
        public string TopMigrationError
        {
            get { return topMigrationError; }
            set
            {
                if (string.Equals(topMigrationError, value, StringComparison.Ordinal)) return;
                topMigrationError = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(TopMigrationError));
            }
        }

        private string bottomMigrationError;
        /// <summary>
        /// BottomMigration错误信息
        /// </summary>
        public string BottomMigrationError
        {
            get { return bottomMigrationError; }
            set
            {
                if (string.Equals(bottomMigrationError, value, StringComparison.Ordinal)) return;
                bottomMigrationError = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(BottomMigrationError));
            }
        }

        /// <summary>
        /// The binding engine calls this once per property name. Names outside the four cases, such
        /// as Count or Id, always get an empty string, meaning valid.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(Name):
                        // The error is cleared first because NameIsValid only writes a message on
                        // failure. Without the reset, a corrected name would keep its old message.
                        NameError = string.Empty;
                        if (!NameIsValid())
                        {
                            return NameError;
                        }
                        break;
                    case nameof(Size):
                        // SizeIsValid also writes only on failure, so the same reset is needed
                        // here.
                        SizeError = string.Empty;
                        if (!SizeIsValid())
                        {
                            return SizeError;
                        }
                        break;
                    case nameof(TopMigration):
                        // The migration checks return their message directly, so an empty string
                        // means the offset is accepted and the stored error is cleared in the same
                        // step.
                        TopMigrationError = MigrationIsValid(TopMigration);
                        return TopMigrationError;
                    case nameof(BottomMigration):
                        BottomMigrationError = MigrationIsValid(BottomMigration);
                        return BottomMigrationError;

                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Every item gets a new Id from the generator. Size editing starts enabled, so SizeIsValid
        /// applies its checks by default.
        /// </summary>
        public RecognitionBaseViewModelItem(IDGenerator idGenerator)
        {
            Id = idGenerator.GenerateNewID();
            SizeCanEdtior = true;
        }

        private string name;
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal)) return;
                name = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(Name));
            }
        }

        private string size;
        /// <summary>
        ///  截面尺寸
        /// </summary>
        public string Size
        {
            get
            {
                return size;
            }
            set
            {
                if (string.Equals(size, value, StringComparison.Ordinal)) return;
                // The equality test uses the raw value, but the normalised value is what gets
                // stored. For example, assigning "300X300" stores "300x300".
                size = ClearUpSize(value);
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(Size));
            }
        }

        private double topMigration;
        /// <summary>
        /// 顶部标高偏移
        /// </summary>
        public double TopMigration
        {
            get
            {
                return topMigration;
            }
            set
            {
                if (topMigration == value) return;
                topMigration = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(TopMigration));
            }
        }

        private double bottomMigration;
        /// <summary>
        /// 底部标高偏移
        /// </summary>
        public double BottomMigration
        {
            get
            {
                return bottomMigration;
            }
            set
            {
                if (bottomMigration == value) return;
                bottomMigration = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(BottomMigration));
            }
        }

        private int count;
        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                if (count == value) return;
                count = value;
                // Count takes no part in validation, so only its own change is raised.
                this.RaisePropertyChanged(nameof(Count));
            }
        }

        private string rvtType;
        /// <summary>
        /// rvt中的类别
        /// </summary>
        public string RvtType
        {
            get
            {
                return rvtType;
            }
            set
            {
                if (string.Equals(rvtType, value, StringComparison.Ordinal)) return;
                rvtType = value;
                // RvtType is not validated and does not notify Error.
                this.RaisePropertyChanged(nameof(RvtType));
            }
        }

        private int id;
        /// <summary>
        /// 图元Id
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id == value) return;
                id = value;
                this.RaisePropertyChanged(nameof(Id));
            }
        }

        private bool sizeCanEdtior;
        /// <summary>
        /// Size是否可修改
        /// </summary>
        public bool SizeCanEdtior
        {
            get
            {
                return sizeCanEdtior;
            }
            set
            {
                if (sizeCanEdtior == value) return;
                // Error is raised as well, because toggling this flag decides whether SizeIsValid
                // checks anything at all.
                sizeCanEdtior = value;
                this.RaisePropertyChanged(nameof(Error));
                this.RaisePropertyChanged(nameof(SizeCanEdtior));
            }
        }

        /// <summary>
        /// 整理截面尺寸格式
        /// 部分图元尺寸为 300X300或 300*300，无法直接创建，规范成300x300格式
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ClearUpSize(string value)
        {
            // 处理文字识别识别的尺寸
            if (!string.IsNullOrEmpty(value))
            {
                // Only one separator kind is rewritten per call. A value containing X has every X
                // replaced; otherwise every * is replaced. For example, "300*300" becomes
                // "300x300".
                if (value.Contains("X"))
                {
                    return value.Replace('X', 'x');
                }
                else if (value.Contains("*"))
                {
                    return value.Replace('*', 'x');
                }
            }

            // Null, empty and already-lowercase values pass through unchanged.
            return value;
        }

        /// <summary>
        /// 检查名称是否有效
        /// </summary>
        /// <returns></returns>
        public bool NameIsValid()
        {
            if (string.IsNullOrEmpty(Name))
            {
                NameError = "名称不能为空";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查尺寸是否有效
        /// </summary>
        /// <returns></returns>
        public bool SizeIsValid()
        {
            // When size editing is off, any Size is accepted, including null.
            if (SizeCanEdtior)
            {
                if (string.IsNullOrEmpty(Size))
                {
                    SizeError = "尺寸不能为空";
                    return false;
                }
                // Text without an x is treated as a single dimension. For example, "250" parses to
                // 250 and passes.
                if (!Size.Contains("x"))
                {
                    // A failed parse leaves 0, so text such as "abc" or "250.5" fails the range
                    // test. The accepted range is 1 to 2,000,000.
                    int.TryParse(Size, out int radius);
                    if (radius <= 0 || radius > 2_000_000)
                    {
                        SizeError = "尺寸值错误";
                        return false;
                    }
                }
                else
                {
                    var arr = Size.Split('x');
                    // Exactly one x is required. For example, "300x200x100" splits into three
                    // parts and is rejected.
                    if (arr.Length != 2)
                    {
                        SizeError = "尺寸值错误";
                        return false;
                    }
                    // Both parts must parse as integers from 1 to 2,000,000. For example, "300x"
                    // leaves an empty second part that parses as 0 and is rejected.
                    int.TryParse(arr[0], out int width);
                    int.TryParse(arr[1], out int height);
                    if (width <= 0 || width > 2_000_000 || height <= 0 || height > 2_000_000)
                    {
                        SizeError = "尺寸值错误";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 检查偏移量是否有效
        /// </summary>
        /// <returns></returns>
        public string MigrationIsValid(double value)
        {
            // The result codes -1 and 1 are checked against the lower bound -1000 and the upper
            // bound 10000, with a tolerance of 0.0001, matching the range stated in the message.
            if (MathCalcFunc.CompareValue(value, -1000, 0.0001) == -1
                || MathCalcFunc.CompareValue(value, 10000, 0.0001) == 1)
            {
                return "偏移量必须大于等于-1000mm小于等于10000mm";
            }
            return string.Empty;
        }
    }
}
