/*
 * Extends the recognition row with a wall core width and a chosen Revit element type, and adds a
 * width check exposed through its own column indexer. Choosing a type also copies the type's name
 * into SelectFamilyTypeName, so the name can be shown without holding on to the Revit object.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class WallRecognitionViewModelItem : RecognitionBaseViewModelItem
    {
        private double coreWidth;
        private string coreWidthError;
        private string selectFamilyTypeName;

        public WallRecognitionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
        }

        public double CoreWidth
        {
            get
            {
                return coreWidth;
            }
            set
            {
                if (coreWidth == value)
                    return;
                coreWidth = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("CoreWidth");
            }
        }

        public string CoreWidthError
        {
            get
            {
                return coreWidthError;
            }
            set
            {
                if (string.Equals(coreWidthError, value, StringComparison.Ordinal))
                    return;
                coreWidthError = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("CoreWidthError");
            }
        }

        public Autodesk.Revit.DB.ElementType SelectFamilyType
        {
            get
            {
                // Stored through the base class's GetProperty and SetProperty, with no backing
                // field in this class.
                return this.GetProperty(() => SelectFamilyType);
            }
            set
            {
                if (this.SelectFamilyType == value)
                    return;
                this.SetProperty(() => this.SelectFamilyType, value);
                // The null-conditional lets the selection be cleared without throwing and sets the
                // name to null.
                this.SelectFamilyTypeName = value?.Name;
                this.RaisePropertyChanged("SelectFamilyType");
            }
        }

        public string SelectFamilyTypeName
        {
            get
            {
                return selectFamilyTypeName;
            }
            set
            {
                if (string.Equals(selectFamilyTypeName, value, StringComparison.Ordinal))
                    return;
                selectFamilyTypeName = value;
                RaisePropertyChanged("SelectFamilyTypeName");
            }
        }

        /// <summary>
        /// Checks only CoreWidth. This indexer returns an empty string for every other column, Name
        /// and Size included.
        /// </summary>
        public new string this[string columnName]
        {
            get
            {
                //墙厚
                if (columnName == "CoreWidth")
                {
                    // Reset first because CoreWidthIsValid writes a message only on failure.
                    CoreWidthError = string.Empty;
                    if (!CoreWidthIsValid())
                        return CoreWidthError;
                    return string.Empty;
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// 墙体厚度是否正常
        /// </summary>
        /// <returns></returns>
        public bool CoreWidthIsValid()
        {
            // Fails when CompareValue, with tolerance 0.0001, reports CoreWidth below 1 or above
            // 1500. For example 0.5 and 2000 fail, while 240 passes and leaves the error empty.
            if (MathCalcFunc.CompareValue(CoreWidth, 1, 0.0001) == -1 || MathCalcFunc.CompareValue(CoreWidth, 1500, 0.0001) == 1)
            {
                CoreWidthError = "请输入有效宽度(1~1000)";
                return false;
            }
            return true;
        }
    }
}
