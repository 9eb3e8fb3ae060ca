/*
 * Process-wide static storage for model mapping options and rules, shared by every caller; both
 * lists stay null until something assigns them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Sollanix.QUAMEVIK.Model.Base.Item;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public class SysDataCache
    {
        /// <summary>
        /// 模型匹配的选项
        /// </summary>
        public static List<ModelMappingOption> ModelMappingOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return modelMappingOptions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The setter stores the caller's list by reference, so later changes the caller
                // makes to that list are seen through this property.
                modelMappingOptions = value;
            }
        }

        /// <summary>
        /// 模型匹配的规则
        /// </summary>
        public static List<ModelMappingRule> ModelMappingRules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return modelMappingRules;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                modelMappingRules = value;
            }
        }

        private static List<ModelMappingOption> modelMappingOptions;
        private static List<ModelMappingRule> modelMappingRules;
    }
}
