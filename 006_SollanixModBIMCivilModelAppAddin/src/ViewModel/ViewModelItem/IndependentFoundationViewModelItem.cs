/*
 * Describes an independent foundation to be recognized using the pile cap parameter classes.
 * CapForType selects a PileCapType, and PileCapParam lazily asks PileCapParamFactory for the
 * parameter object of that type. It seeds the object's Length and Width from the "LxW" Size text.
 * Changing SelectLevelType or CapForType drops the cached object so the next read builds one for
 * the current type, while ClearUpSize pushes a new size into an object that is already cached.
 * SettingButtonClick opens a modal settings window owned by the passed window, with a settings
 * view model that receives the cap type and the parameter object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;
using Sollanix.ModBIM.CivilModel.AppAddin.View;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    /// <summary>
    /// 独立基础识别ViewModelItem
    /// </summary>
    public class IndependentFoundationViewModelItem : RecognitionBaseViewModelItem
    {       
        #region Init

        public IndependentFoundationViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
            // Starts as an empty selection; the SelectLevelType setter compares values null-safely.
            this.selectLevelType = string.Empty;
            // No parameter object exists yet; the first read of PileCapParam creates it.
            this.pileCapParam = null;   
        }

        #endregion

        #region Properties

        private string selectLevelType;
        /// <summary>
        /// 下拉框选中的信息
        /// </summary>
        public string SelectLevelType
        {
            get => selectLevelType;
            set
            {
                if (!string.Equals(selectLevelType, value))
                {
                    selectLevelType = value;

                    RaisePropertyChanged("SelectLevelType");
                    RaisePropertyChanged("CapType");
                    RaisePropertyChanged("PileCapParam");
                    // Dropping the cached object means the next PileCapParam read builds a fresh
                    // one, so values set on the old object are not carried over.
                    pileCapParam = null;
                }
            }
        }

        private double height;
        /// <summary> 高度</summary>
        public double Height
        {
            get { return this.height; }
            set
            {
                if (this.height == value)
                { return; }
                this.height = value;
                RaisePropertyChanged("Height");
            }
        }

        private PileCapForeType capForType;
        /// <summary>
        /// 构件科目类型
        /// </summary>
        public PileCapForeType CapForType
        {
            get { return this.capForType; }
            set
            {
                // An unchanged type returns early and keeps the cached parameter object.
                if (this.capForType == value)
                { return; }
                this.capForType = value;
                RaisePropertyChanged("SelectLevelType");
                RaisePropertyChanged("CapType");
                RaisePropertyChanged("Size");
                // The next PileCapParam read builds an object for the new CapType, taking its
                // Length and Width from the current Size.
                pileCapParam = null;
            }
        }

        /// <summary>
        /// 构件类型
        /// </summary>
        public PileCapType CapType
        {
            get
            {
                if (CapForType != PileCapForeType.未知)
                {
                    // The parameter classes are registered under the cap types: 筏板Part1 is the
                    // cap with a sloped bottom, the double-surface foundation a three-layer one, any
                    // other a two-layer one.
                    if (CapForType == PileCapForeType.筏板Part1)
                    {
                        return PileCapType.承台_底部变坡;
                    }
                    return CapForType == PileCapForeType.DoubleSurface ? PileCapType.承台3 : PileCapType.承台2;
                }
                // An unknown fore type maps to 未知, and PileCapParam then looks up the factory by
                // that name.
                return PileCapType.未知;
            }
        }

        /// <summary>
        /// Public backing field for PileCapParam; null means no parameter object has been built
        /// yet.
        /// </summary>
        public PileCapParamBaseClass pileCapParam;
        /// <summary>
        /// 构件参数类
        /// </summary>
        public PileCapParamBaseClass PileCapParam
        {
            get
            {
                if (this.pileCapParam == null)
                {
                    // The factory is looked up by the enum member's name, so PileCapType.承台2 asks
                    // for "承台2".
                    this.pileCapParam = PileCapParamFactory.GetInstance().GetClassByName(this.CapType.ToString());
                    // The success flag is ignored: a Size that does not split into two parts
                    // leaves Length and Width at 0.
                    GetLengthAndWidthFromSize(this.Size, out double length, out double width);
                    this.pileCapParam.Length = length;
                    this.pileCapParam.Width = width;
                }
                return this.pileCapParam;
            }
        }

        [Command]
        public void SettingButtonClick(object param)
        {
            // Only a Window parameter opens the form; any other value does nothing.
            if (param is Window win)
            {
                // The cap type is read once, so the form and its view model always receive the
                // same value.
                PileCapType capType = this.CapType;
                new IndependentFoundationSettingForm(capType)
                {
                    // Reading PileCapParam here builds the parameter object if none is cached, and
                    // ShowDialog blocks until the window closes.
                    DataContext = new PileCapRecognitionSettingViewModel(capType, this.PileCapParam),
                    Owner = win,
                    ShowInTaskbar = false,
                }.ShowDialog();
            }
        }

        /// <summary>
        /// 处理显示的Size
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override string ClearUpSize(string value)
        {
            // The base class normalizes the text, and that normalized result is what is parsed and
            // returned.
            string size = base.ClearUpSize(value);
            // With nothing cached yet, no update is needed here, because PileCapParam reads Size
            // itself when it first builds the object.
            if (this.pileCapParam != null)
            {
                GetLengthAndWidthFromSize(size, out double length, out double width);
                this.pileCapParam.Length = length;
                this.pileCapParam.Width = width;
            }
            return size;
        }

        /// <summary>
        /// 从截面尺寸转换为长宽尺寸
        /// </summary>
        /// <param name="size"></param>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private bool GetLengthAndWidthFromSize(string size, out double length, out double width)
        {
            // Example: "1200x800" gives length 1200 and width 800, and "1200 x 800" works too
            // because of the trimming. "1200", "1x2x3", "1200X800" with an uppercase X, and null
            // all fail and leave both values at 0.
            string[] sizes = (size ?? string.Empty).Split('x');
            length = 0;
            width = 0;
            if (sizes.Length == 2)
            {
                length = sizes[0].Trim().GetDoubleFromString();
                width = sizes[1].Trim().GetDoubleFromString();
                return true;
            }
            return false;
        }

        #endregion
    }
}
