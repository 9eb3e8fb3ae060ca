/*
 * Holds pile cap dimensions in millimetres as bindable properties, checks A1 and B1 entered by the
 * user against Width and Length, and writes the values into Revit element parameters. The Length
 * and Width setters go through the virtual SetLength and SetWidth hooks. These also recompute B1
 * or A1 as a rounded quarter of the new size, writing the fields directly, so no A1 or B1
 * notification is raised. The Check*DataNeedPrompt hooks decide whether the [Command] validators
 * reject a value, and subclasses may override both groups of hooks. Two notification paths exist:
 * RaisePropertyChanged from the base class, and Notify, which raises the PropertyChanged event
 * declared here.
 */
using Autodesk.Revit.DB;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Editors;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using System;
using System.ComponentModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx
{
    /// <summary>
    /// 桩承台参数基类
    /// </summary>
    public class PileCapParamBaseClass : DevBaseViewModel, INotifyPropertyChanged
    {
        #region 字段     

        /// <summary>
        /// Tolerance used by SetLength and SetWidth. For example, a Length of 500 set to 500.0005
        /// passes the setter's exact-equality test, but SetLength keeps 500 while "Length" is still
        /// raised.
        /// </summary>
        protected const double Precision = 1e-3;

        /// <summary>
        /// A1
        /// </summary>
        protected double a1;

        /// <summary>
        /// B1
        /// </summary>
        protected double b1;

        /// <summary>
        /// 高度
        /// </summary>
        protected double h1;

        /// <summary>
        /// 下部高度
        /// </summary>
        protected double h2;

        /// <summary>
        /// 长度
        /// </summary>
        protected double length;

        /// <summary>
        /// 宽
        /// </summary>
        protected double width;
        #endregion

        #region 构造函数   

        /// <summary>
        /// 构造函数
        /// </summary>
        public PileCapParamBaseClass()
        {
            // These are the defaults for a new instance. InitData uses different values for H1 and
            // H2 (100 instead of 300).
            a1 = 100;
            b1 = 100;
            h1 = 300;
            h2 = 300;
            length = 500;
            width = 500;
        }
        #endregion

        #region 属性    
        /// <summary>
        /// The setter compares exactly and does no range check. Range checks happen only through
        /// ValidateA1Data.
        /// </summary>
        public double A1
        {
            get => a1;
            set
            {
                if (a1 == value)
                {
                    return;
                }

                a1 = value;
                RaisePropertyChanged("A1");
            }
        }
        public double B1
        {
            get => b1;
            set
            {
                if (b1 == value)
                {
                    return;
                }

                b1 = value;
                RaisePropertyChanged("B1");
            }
        }
        public double H1
        {
            get => h1;
            set
            {
                if (h1 == value)
                {
                    return;
                }

                h1 = value;
                RaisePropertyChanged("H1");
            }
        }
        public double H2
        {
            get => h2;
            set
            {
                if (h2 == value)
                {
                    return;
                }

                h2 = value;
                RaisePropertyChanged("H2");
            }
        }
        public double Length
        {
            get => length;
            set
            {
                if (length == value)
                {
                    return;
                }

                // This may also change b1 without raising "B1".
                SetLength(value);
                RaisePropertyChanged("Length");
            }
        }
        public double Width
        {
            get => width;
            set
            {
                if (width == value)
                {
                    return;
                }

                // This may also change a1 without raising "A1".
                SetWidth(value);
                RaisePropertyChanged("Width");
            }
        }  
        #endregion

        #region 方法

        /// <summary>
        /// Sets B1 to Length / 4 rounded half up by adding 0.5 and truncating. For example, 1000
        /// gives 250, 1002 gives 251 (250.5 + 0.5), and 1001 gives 250 (250.75 truncated). For
        /// negative values the cast truncates toward zero, so -10 gives -2.
        /// </summary>
        protected virtual void SetLength(double value)
        {
            if (Math.Abs(length - value) > Precision)
            {
                length = value;
                b1 = (int)(length / 4.0 + 0.5);
            }
        }

        /// <summary>
        /// Sets A1 from Width using the same rule. For example, a Width of 600 gives an A1 of 150.
        /// </summary>
        protected virtual void SetWidth(double value)
        {
            if (Math.Abs(width - value) > Precision)
            {
                width = value;
                a1 = (int)(width / 4.0 + 0.5);
            }
        }
        /// <summary>
        /// 创建桩帽实例
        /// </summary>
        /// <param name="type"></param>
        /// <param name="strSize"></param>
        /// <returns></returns>
        public static PileCapParamBaseClass CtrateData(PileCapType type, string strSize)
        {
            return null;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="data"></param>
        public virtual void Clone(PileCapParamBaseClass data)
        {
            // Copies all six fields directly. This bypasses the setters, so no notifications are
            // raised and A1 and B1 are not recomputed from the copied sizes.
            this.width = data.width;
            this.length = data.length;
            this.h1 = data.h1;
            this.a1 = data.a1;
            this.b1 = data.b1;
            this.h2 = data.h2;
        }

        public virtual void InitData()
        {
            // Writes the fields directly, so bound views are not notified by this call.
            this.width = 500;
            this.length = 500; ;
            this.h1 = 100;
            this.a1 = 100;
            this.b1 = 100;
            this.h2 = 100;
        }
        /// <summary>
        /// 属性被赋值
        /// </summary>
        /// <param name="propertyName"></param>
        public void Notify(string propertyName)
        {
            // Raises only the event declared in this class, and only when something is subscribed.
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The explicit accessors store subscribers in the private delegate below, which Notify
        /// invokes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChangedEventHandler += value; }
            remove { propertyChangedEventHandler -= value; }
        }

        private PropertyChangedEventHandler propertyChangedEventHandler;

        /// <summary>
        /// Passes each millimetre value through mmToRevit before writing it. A1 and B1 are written
        /// twice: under the TCJ_距离 names and under plain "A1" and "B1".
        /// </summary>
        public virtual void SetParamValue(Autodesk.Revit.DB.Element element)
        {
            element.SetElementParameterValue("TCJ_宽度", Width.mmToRevit());
            element.SetElementParameterValue("TCJ_长度", Length.mmToRevit());
            element.SetElementParameterValue("TCJ_高h1", H1.mmToRevit());
            element.SetElementParameterValue("TCJ_高h2", H2.mmToRevit());
            element.SetElementParameterValue("TCJ_距离a1", A1.mmToRevit());
            element.SetElementParameterValue("TCJ_距离b1", B1.mmToRevit());
            element.SetElementParameterValue("A1", A1.mmToRevit());
            element.SetElementParameterValue("B1", B1.mmToRevit());
        }

        /// <summary>
        /// A1校验
        /// </summary>
        /// <param name="paramObj"></param>
        [Command]
        public void ValidateA1Data(object paramObj)
        {
            // Does nothing if the argument is not a ValidationEventArgs. Otherwise the text is
            // parsed to a double, and the event is marked invalid with an error message when
            // CheckA1DataNeedPrompt returns true.
            ValidationEventArgs args = paramObj as ValidationEventArgs;

            if (args != null)
            {
                if (CheckA1DataNeedPrompt(StringValue.GetDoubleFromString(args.Value.ToString())))
                {
                    args.ErrorContent = "数据出错，请重新输入。";
                    args.IsValid = false;
                }
            }
        }
        /// <summary>
        /// A2校验
        /// </summary>
        /// <param name="paramObj"></param>
        [Command]
        public void ValidateA2Data(object paramObj)
        {
            // The base CheckA2DataNeedPrompt returns false, so this command flags nothing unless a
            // subclass overrides it. The same holds for A3, B2 and B3.
            ValidationEventArgs args = paramObj as ValidationEventArgs;

            if (args != null)
            {
                if (CheckA2DataNeedPrompt(StringValue.GetDoubleFromString(args.Value.ToString())))
                {
                    args.ErrorContent = "数据出错，请重新输入。";
                    args.IsValid = false;
                }
            }
        }
        /// <summary>
        /// A3校验
        /// </summary>
        /// <param name="paramObj"></param>
        [Command]
        public void ValidateA3Data(object paramObj)
        {
            ValidationEventArgs args = paramObj as ValidationEventArgs;

            if (args != null)
            {
                if (CheckA3DataNeedPrompt(StringValue.GetDoubleFromString(args.Value.ToString())))
                {
                    args.ErrorContent = "数据出错，请重新输入。";
                    args.IsValid = false;
                }
            }
        }
        /// <summary>
        /// B1校验
        /// </summary>
        /// <param name="paramObj"></param>
        [Command]
        public void ValidateB1Data(object paramObj)
        {
            ValidationEventArgs args = paramObj as ValidationEventArgs;

            if (args != null)
            {
                if (CheckB1DataNeedPrompt(StringValue.GetDoubleFromString(args.Value.ToString())))
                {
                    args.ErrorContent = "数据出错，请重新输入。";
                    args.IsValid = false;
                }
            }
        }
        /// <summary>
        /// B2校验
        /// </summary>
        /// <param name="paramObj"></param>
        [Command]
        public void ValidateB2Data(object paramObj)
        {
            ValidationEventArgs args = paramObj as ValidationEventArgs;

            if (args != null)
            {
                if (CheckB2DataNeedPrompt(StringValue.GetDoubleFromString(args.Value.ToString())))
                {
                    args.ErrorContent = "数据出错，请重新输入。";
                    args.IsValid = false;
                }
            }
        }
        /// <summary>
        /// B3校验
        /// </summary>
        /// <param name="paramObj"></param>
        [Command]
        public void ValidateB3Data(object paramObj)
        {
            ValidationEventArgs args = paramObj as ValidationEventArgs;

            if (args != null)
            {
                if (CheckB3DataNeedPrompt(StringValue.GetDoubleFromString(args.Value.ToString())))
                {
                    args.ErrorContent = "数据出错，请重新输入。";
                    args.IsValid = false;
                }
            }
        }


        protected virtual bool CheckA1DataNeedPrompt(double value)
        {
            // The value is rejected at or above half the width minus 1. For example, with a Width
            // of 500 the limit is 249, so 249 is flagged and 248.9 passes.
            return value >= Width / 2 - 1;
        }
        protected virtual bool CheckA2DataNeedPrompt(double value)
        {
            return false;
        }
        protected virtual bool CheckA3DataNeedPrompt(double value)
        {
            return false;
        }
        protected virtual bool CheckB1DataNeedPrompt(double value)
        {
            // With a Length of 500, any B1 of 249 or more is flagged.
            return value >= Length / 2 - 1;
        }
        protected virtual bool CheckB2DataNeedPrompt(double value)
        {
            return false;
        }
        protected virtual bool CheckB3DataNeedPrompt(double value)
        {
            return false;
        }
        #endregion
    }
}
