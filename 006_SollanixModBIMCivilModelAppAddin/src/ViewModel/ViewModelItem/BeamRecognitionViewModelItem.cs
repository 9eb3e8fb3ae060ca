/*
 * Validates the beam size text typed in a recognition row. At the first failed check it writes a
 * message to SizeError and returns false.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.ModelFixing;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    /// <summary>
    /// 结构梁的识别项
    /// </summary>
    public class BeamRecognitionViewModelItem : RecognitionBaseViewModelItem
    {
        public BeamRecognitionViewModelItem(IDGenerator idGenerator) :
            base(idGenerator)
        {

        }

        public override bool SizeIsValid()
        {
            // When the size isn't editable, nothing is checked and the method returns true.
            if (SizeCanEdtior)
            {
                if (string.IsNullOrEmpty(Size))
                {
                    SizeError = "梁宽高内容不能为空";
                    return false;
                }
                // The separator must be a lowercase x, so "300X600" fails here. "300x600x50"
                // passes this check but splits into three parts below.
                if (!Size.Contains("x"))
                {
                    SizeError = "梁宽高格式错误";
                    return false;
                }
                var sizeArr = Size.Split('x');
                if (sizeArr.Length != 2)
                {
                    SizeError = "梁宽高格式错误";
                    return false;
                }
                int iWidth, iHeight;
                if (!int.TryParse(sizeArr[0], out iWidth)
                    || !int.TryParse(sizeArr[1], out iHeight))
                {
                    SizeError = "梁宽高数值错误";
                    return false;
                }
                // Each side must be a whole number from 1 to 2000000. "300x600" passes, while
                // "0x600" and "-5x600" parse but are rejected here.
                if (iWidth <= 0 || iWidth > 2000000 || iHeight <= 0 || iHeight > 2000000)
                {
                    SizeError = "梁宽高数值错误";
                    return false;
                }
            }
            return true;
        }
    }
}
