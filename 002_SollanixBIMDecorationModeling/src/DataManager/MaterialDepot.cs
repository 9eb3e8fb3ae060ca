/*
 * Holds one decoration material as a data-contract object. Its setters raise PropertyChanged only
 * when a value actually changes. The five DataMember properties are serialized. The two error
 * strings are not, so they have to be filled again by calling ReflushValidate with the names and
 * numbers of every material, this one included.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Sollanix.BIM.Decoration.Modeling.DataManager
{
    /// <summary>
    /// 装饰材料数据仓库：材料编号、名称、关联的Revit材质及默认厚度(mm)
    /// </summary>
    [DataContract]
    public class MaterialDepot : INotifyPropertyChanged
    {
        private string meterialNum;
        private string materialName;
        private int materialQualityId;
        private string materialQualityName;
        private double thickness;
        /// <summary>
        /// These validation results live only in memory. After deserialization they are null, which
        /// reads as "no error" until ReflushValidate runs again.
        /// </summary>
        private string materialNameError;
        private string meterialNumError;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 材料编号
        /// </summary>
        [DataMember]
        public string MeterialNum { get => meterialNum; set => Set(ref meterialNum, value, nameof(MeterialNum)); }

        /// <summary>
        /// 材料名称
        /// </summary>
        [DataMember]
        public string MaterialName { get => materialName; set => Set(ref materialName, value, nameof(MaterialName)); }

        /// <summary>
        /// Revit材质的ElementId整数值
        /// </summary>
        [DataMember]
        public int MaterialQualityId { get => materialQualityId; set => Set(ref materialQualityId, value, nameof(MaterialQualityId)); }

        /// <summary>
        /// Revit材质名称
        /// </summary>
        [DataMember]
        public string MaterialQualityName { get => materialQualityName; set => Set(ref materialQualityName, value, nameof(MaterialQualityName)); }

        /// <summary>
        /// 厚度(mm)
        /// </summary>
        [DataMember]
        public double Thickness { get => thickness; set => Set(ref thickness, value, nameof(Thickness)); }

        /// <summary>
        /// 材料名称的校验信息，为空表示无误
        /// </summary>
        public string MaterialNameError { get => materialNameError; set => Set(ref materialNameError, value, nameof(MaterialNameError)); }

        /// <summary>
        /// 材料编号的校验信息，为空表示无误
        /// </summary>
        public string MeterialNumError { get => meterialNumError; set => Set(ref meterialNumError, value, nameof(MeterialNumError)); }

        /// <summary>
        /// 按全部材料的名称与编号重新校验：不能为空，也不能与其他材料重复(列表中含自身，出现两次即重复)
        /// </summary>
        public void ReflushValidate(List<string> names, List<string> nums)
        {
            // Assigned through the properties so a bound view is told about the new message.
            MaterialNameError = Validate(MaterialName, names, "材料名称");
            MeterialNumError = Validate(MeterialNum, nums, "材料编号");
        }

        private static string Validate(string value, List<string> all, string title)
        {
            if (string.IsNullOrEmpty(value))
            {
                return title + "不能为空";
            }
            // The list includes this material itself, so one match is normal. For example, with
            // names ["A","B","A"], the value "A" counts 2 and gets the duplicate message, while
            // "B" counts 1 and gets null. Comparison is case-sensitive. With a null list, only
            // emptiness is checked.
            return all != null && all.Count(item => item == value) > 1 ? title + "重复" : null;
        }

        private void Set<T>(ref T field, T value, string name)
        {
            // Uses default equality, so assigning the same string or the same double again raises
            // no event.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            // The field is written before the event is raised, so handlers already read the new
            // value.
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
