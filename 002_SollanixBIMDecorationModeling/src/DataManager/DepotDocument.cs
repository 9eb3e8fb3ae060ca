/*
 * Keeps one in-memory set of material and technology depot lists, tagged with a Guid created on
 * construction, and looks up material depots by number and name. Each property setter returns
 * early when given the same reference, so OnPropertyChanged runs only when a value is actually
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.Model.Base.Item;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using System.Linq.Expressions;

namespace Sollanix.BIM.Decoration.Modeling.DataManager
{
    /// <summary>
    /// 材料信息文件临时数据模型
    /// </summary>
    public class DepotDocument : BaseItem
    {
        #region fields
        private List<MaterialDepot> materialDepotList;

        private List<TechnologyDepot> technologyDepotList;

        private Guid docGuid;
        #endregion

        #region ctor
        public DepotDocument()
        {
            // Assigning through the properties rather than the fields gives a new object non-null
            // empty lists and a fresh Guid, and raises a change notification for each of the
            // three.
            this.DocGuid = Guid.NewGuid();
            MaterialDepotList = new List<MaterialDepot>();
            TechnologyDepotList = new List<TechnologyDepot>();
        }
        #endregion


        #region Properites

        /// <summary>
        /// 材料数据仓库列表
        /// </summary>
        public List<MaterialDepot> MaterialDepotList { get => materialDepotList; set { if (materialDepotList == value) return; materialDepotList = value; OnPropertyChanged("MaterialDepotList"); } }

        /// <summary>
        /// 工艺数据仓库列表
        /// </summary>
        public List<TechnologyDepot> TechnologyDepotList { get => technologyDepotList; set { if (technologyDepotList == value) return; technologyDepotList = value; OnPropertyChanged("TechnologyDepotList"); } }

        /// <summary>
        /// 该文档的唯一标识
        /// </summary>
        public Guid DocGuid { get => docGuid; set { if (docGuid == value) return; docGuid = value; OnPropertyChanged("DocGuid"); } }

        #endregion

        #region method



        /// <summary>
        /// 根据材料编号与材料名以找到相应的装饰材料数据仓库(根据材料名与编号)
        /// </summary>
        public MaterialDepot GetMaterialDepot(string materialNum, string materialName)
        {
            if (MaterialDepotList.Count == 0)
            {
                return null;
            }
            // Both MeterialNum and MaterialName must match by string Equals, which is
            // case-sensitive. With duplicates, the first depot in list order wins. No match yields
            // null, the same result as the empty-list check above.
            return MaterialDepotList.FirstOrDefault(materialDepot => materialDepot.MeterialNum.Equals(materialNum) && materialDepot.MaterialName.Equals(materialName));
        }
        #endregion
    }
}
