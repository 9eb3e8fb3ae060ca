/*
 * Points Revit's shared parameter file at SharedParameterDef.txt in the product's System data
 * folder, creating an empty file there if none exists. It then reads the share parameter items
 * from the system data context in ParamID order and passes each one to CreatRevitParam. The data
 * context is initialized on demand. If it is still null, no parameters are added.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.IO;
using System.Linq;

namespace Sollanix.BIM.Decoration.Modeling.AdditionRoomInfo
{
    public class AddShareParam
    {
        /// <summary>
        ///  批量添加共享参数
        /// </summary>
        /// <param name="document"></param>
        /// <param name="productFileName"></param>
        public void AddShareParamData(Document document, string productFileName)
        {
            string TxtPath = Path.Combine(FolderVisitor.GetSubDataFolderByName(productFileName, "System"), @"SharedParameterDef.txt");
            //本地文件没有共享参数 需要先新建
            if (!File.Exists(TxtPath))
            {
                //如果不存在的话，就创建一个共享参数的文档。
                File.Create(TxtPath).Close();
            }
            // Must be set before AddRevitParam runs, since the parameter definitions are added
            // against this file.
            document.Application.SharedParametersFilename = TxtPath;
            var dataContext = DataControl.SystemDataContext;
            if (dataContext == null)
            {
                DataControl.InitSystemDataContext(productFileName);
                dataContext = DataControl.SystemDataContext;
            }

            if (dataContext != null)
            {
                var shareParams = from shareParam in dataContext.ShareParamItems orderby shareParam.ParamID select shareParam;
                CreatRevitParam creatRevitParam = new CreatRevitParam();
                //把所有的共享参数依次添加
                foreach (ShareParamItem shareParamItem in shareParams)
                {
                    // The array order is fixed: group, name, type, parameter group, categories,
                    // then a lowercase "true" or "false" derived from UserModifiable, where any
                    // nonzero value gives "true".
                    object[] paramDatas = { shareParamItem.SharedParamGroup, shareParamItem.ParamName, shareParamItem.ParamType, shareParamItem.ParamGroup, shareParamItem.Categories, (shareParamItem.UserModifiable != 0).ToString().ToLowerInvariant() };
                    creatRevitParam.AddRevitParam(document, paramDatas);
                }
            }
        }
    }
}
