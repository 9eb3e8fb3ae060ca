/*
 * Holds one recognized element's editable settings (name, size text, top and bottom offsets) for
 * data binding, and reports validation through IDataErrorInfo. The binding engine calls the
 * indexer with a column name. The indexer clears or overwrites the matching error property and
 * hands off to NameIsValid, SizeIsValid or MigrationIsValid. Those methods write their message
 * into that error property as a side effect. Size text is normalized by ClearUpSize inside the
 * setter before it is stored, so SizeIsValid only has to split on a lowercase x. SizeCanEdtior
 * switches the size checks on or off, and subclasses can override the indexer, SizeIsValid and
 * ClearUpSize.
 */
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Policy;
using System.Security.RightsManagement;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class RecognitionBaseViewModelItem : DevBaseViewModel, IDataErrorInfo
    {
        private string size;
        private double bottomMigration;
        private string bottomMigrationError;
        private int count;
        private readonly string error;
        private int id;
        private string name;
        private string nameError;
        private string rvtType;
        private bool sizeCanEdtior;
        private string sizeError;
        private double topMigration;
        private string topMigrationError;

        /// <summary>
        /// Takes the Id from the generator and turns size editing on, so SizeIsValid checks size
        /// input unless a caller turns it off later.
        /// </summary>
        public RecognitionBaseViewModelItem(IDGenerator idGenerator)
        {
            Id = idGenerator.GenerateNewID();
            SizeCanEdtior = true;
        }

        /// <summary>
        /// 该模型底边偏移
        /// </summary>
        public double BottomMigration
        {
            get
            {
                return bottomMigration;
            }
            set
            {
                if (bottomMigration == value)
                    return;
                bottomMigration = value;
                // Besides its own name, raises a change named "ViewModelItem", as most
                // edit-related setters here do, so a listener can watch one name for all of them;
                // Count, Id and RvtType raise only their own name.
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("BottomMigration");
            }
        }

        /// <summary>
        /// 该模型底边偏移错误信息
        /// </summary>
        public string BottomMigrationError
        {
            get
            {
                return bottomMigrationError;
            }
            set
            {
                // Ordinal comparison, so a change in letter case counts as a new value and raises
                // notifications.
                if (string.Equals(bottomMigrationError, value, StringComparison.Ordinal))
                    return;
                bottomMigrationError = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("BottomMigrationError");
            }
        }

        /// <summary>
        /// 该图元识别生成数量
        /// </summary>

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                if (count == value)
                    return;
                count = value;
                RaisePropertyChanged("Count");
            }
        }

        public string Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// 识别ID
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id == value)
                    return;
                id = value;
                RaisePropertyChanged("Id");
            }
        }


        /// 名称
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("Name");
            }
        }

        /// 名称错误信息
        public string NameError
        {
            get
            {
                return nameError;
            }
            set
            {
                if (string.Equals(nameError, value, StringComparison.Ordinal))
                    return;
                nameError = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("NameError");
            }
        }

        public string RvtType
        {
            get
            {
                return rvtType;
            }
            set
            {
                if (string.Equals(rvtType, value, StringComparison.Ordinal))
                    return;
                rvtType = value;
                RaisePropertyChanged("RvtType");
            }
        }

        /// 以毫米为单位的尺寸
        public string Size
        {
            get
            {
                return size;
            }
            set
            {
                if (string.Equals(size, value, StringComparison.Ordinal))
                    return;
                // The equality test above compares the raw input with the stored, already
                // normalized text. Setting "300*600" over a stored "300x600" therefore still
                // stores it again and raises both changes. ClearUpSize turns "300*600" or
                // "300X600" into "300x600".
                size = ClearUpSize(value);
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("Size");
            }
        }

        public bool SizeCanEdtior
        {
            get
            {
                return sizeCanEdtior;
            }
            set
            {
                if (sizeCanEdtior == value)
                    return;
                sizeCanEdtior = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("SizeCanEdtior");
            }
        }

        /// 以毫米为单位的尺寸错误信息
        public string SizeError
        {
            get
            {
                return sizeError;
            }
            set
            {
                if (string.Equals(sizeError, value, StringComparison.Ordinal))
                    return;
                sizeError = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("SizeError");
            }
        }

        /// 该模型实体顶面标高偏移
        public double TopMigration
        {
            get
            {
                return topMigration;
            }
            set
            {
                if (topMigration == value)
                    return;
                topMigration = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("TopMigration");
            }
        }

        public string TopMigrationError
        {
            get
            {
                return topMigrationError;
            }
            set
            {
                if (string.Equals(topMigrationError, value, StringComparison.Ordinal))
                    return;
                topMigrationError = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("TopMigrationError");
            }
        }

        /// <summary>
        /// Called with a property name. For Name and Size the error is cleared first, because those
        /// validators only write a message on failure; without the reset an old message would stay
        /// after the input was corrected. The offsets instead take the validator's return value
        /// directly, which is empty when valid. Any other column reports no error.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                //名称
                if (columnName == "Name")
                {
                    NameError = string.Empty;
                    if (!NameIsValid())
                        return NameError;
                    return string.Empty;
                }
                //数值
                else if (columnName == "Size")
                {
                    SizeError = string.Empty;
                    if (!SizeIsValid())
                        return SizeError;
                    return string.Empty;
                }
                //顶边偏移
                else if (columnName == "TopMigration")
                {
                    // Assigning the result also raises TopMigrationError, so anything bound to the
                    // message refreshes together with the field.
                    TopMigrationError = MigrationIsValid(TopMigration);
                    return TopMigrationError;
                }
                //底边偏移
                else if (columnName == "BottomMigration")
                {
                    BottomMigrationError = MigrationIsValid(BottomMigration);
                    return BottomMigrationError;
                }
                //其他暂时跳过校验
                return string.Empty;
            }
        }


        /// <summary>
        /// 偏移值是否正常
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string MigrationIsValid(double value)
        {
            // Rejects the value when CompareValue, with tolerance 0.0001, reports it below -1000
            // (-1) or above 10000 (1). For example -1500 and 12000 get the message, while 0 and
            // 3000 get an empty string.
            if (MathCalcFunc.CompareValue(value, -1000, 0.0001) == -1 || MathCalcFunc.CompareValue(value, 10000, 0.0001) == 1)
            {
                return "请输入有效偏移量(-1000~10000)";
            }
            return string.Empty;
        }

        /// <summary>
        /// 判断名称是否合法
        /// </summary>
        /// <returns></returns>
        public bool NameIsValid()
        {
            // Null and empty both fail; a name made only of spaces passes this check.
            if (string.IsNullOrEmpty(Name))
            {
                NameError = "请输入图元名称";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断尺寸是否合法
        /// </summary>
        /// <returns></returns>
        public virtual bool SizeIsValid()
        {
            // With size editing off, every size passes, and SizeError keeps whatever the indexer
            // set, which is empty.
            if (SizeCanEdtior)
            {
                if (string.IsNullOrEmpty(Size))
                {
                    SizeError = "请输入有效尺寸";
                    return false;
                }
                //圆柱类识别只输入>0的直径
                if (!Size.Contains("x"))
                {
                    int sizeValue;
                    // A single value such as "500" must parse as an int; "5.5" or "abc" fail here.
                    if (!int.TryParse(Size, out sizeValue))
                    {
                        SizeError = "请输入EEE*FFF格式的有效数值";
                        return false;
                    }

                    // Accepted range is 1 to 2,000,000 inclusive: "0" and "-5" fail, and "2000001"
                    // fails.
                    if (sizeValue <= 0 || sizeValue > 2000000)
                    {
                        SizeError = "请输入EEE*FFF格式的有效数值";
                        return false;
                    }
                }
                else
                {
                    // Split yields exactly two parts only when there is one x. "300x600" gives two
                    // parts and passes. "300x600x2" gives three parts and fails. "300x" gives an
                    // empty second part that then fails to parse.
                    string[] sizes = Size.Split('x');
                    if (sizes.Length != 2)
                    {
                        SizeError = "请输入EEE*FFF格式的有效数值";
                        return false;
                    }

                    int size1;
                    int size2;
                    if (!int.TryParse(sizes[0], out size1) || !int.TryParse(sizes[1], out size2))
                    {
                        SizeError = "请输入EEE*FFF格式的有效数值";
                        return false;
                    }

                    // Each side is held to the same 1 to 2,000,000 range as a single value, so
                    // "0x600" fails on its first part.
                    if (size1 <= 0 || size1 > 2000000 || size2 <= 0 || size2 > 2000000)
                    {
                        SizeError = "请输入EEE*FFF格式的有效数值";
                        return false;
                    }
                }


            }
            return true;
        }

        /// <summary>
        /// 处理尺寸输入 将* 替换为 X
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ClearUpSize(string value)
        {
            // Only one kind of separator is replaced. If an X is present, any * stays, so
            // "300X600*2" becomes "300x600*2" and then fails SizeIsValid on its three parts. Null
            // or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Contains("X"))
                {
                    return value.Replace('X', 'x');
                }
                else if (value.Contains("*"))
                {
                    return value.Replace('*', 'x');
                }
            }
            return value;
        }
    }

}
