/*
 * Describes one layer of a technique: a material and its sizes in millimetres, serialized as a
 * data contract. Assigning a non-null material copies that material's current Thickness into the
 * layer. The layer therefore keeps a snapshot that does not follow later edits to the material,
 * and a Thickness set afterwards overrides it.
 */
using System.Runtime.Serialization;

namespace Sollanix.BIM.Decoration.Modeling.DataManager
{
    /// <summary>
    /// 工艺做法中的一层：所用材料及其厚度与偏移(均为mm)
    /// </summary>
    [DataContract]
    public class TechnologyItem
    {
        private MaterialDepot materialDepot;

        /// <summary>
        /// 材料；选定材料时厚度取材料的默认厚度
        /// </summary>
        [DataMember]
        public MaterialDepot MaterialDepot
        {
            get => materialDepot;
            set
            {
                materialDepot = value;
                // Setting null clears the material but keeps the previous thickness.
                if (value != null)
                {
                    // The size members marked Order = 1 come after MaterialDepot in the contract.
                    // So when the layer is read back, the stored Thickness is set after this copy
                    // and wins.
                    Thickness = value.Thickness;
                }
            }
        }

        /// <summary>
        /// 材料名称，用作生成的墙、楼板类型名称
        /// </summary>
        public string MaterialDepotName => MaterialDepot?.MaterialName;

        /// <summary>
        /// 厚度
        /// </summary>
        [DataMember(Order = 1)]
        public double Thickness { get; set; }

        /// <summary>
        /// 底部偏移
        /// </summary>
        [DataMember(Order = 1)]
        public double BottomOffset { get; set; }

        /// <summary>
        /// 顶部偏移
        /// </summary>
        [DataMember(Order = 1)]
        public double TopOffset { get; set; }

        /// <summary>
        /// 高度偏移(水平面)
        /// </summary>
        [DataMember(Order = 1)]
        public double HeighOffset { get; set; }

        /// <summary>
        /// 离墙偏移
        /// </summary>
        [DataMember(Order = 1)]
        public double WallOffset { get; set; }
    }
}
