namespace Sollanix.BIM.Decoration.Modeling.Model
{
    /// <summary>
    /// 自定义踢脚线类型
    /// </summary>
    public class CustomSkirtType
    {

        //构造及方法             
        public CustomSkirtType(string skirtName)
        {
            // Overwrites the empty-string default from the property initializer, so a null
            // argument leaves Name null.
            this.Name = skirtName;
        }


        
        //属性绑定

        /// <summary>
        /// 踢脚线名称（用于匹配样板族）
        /// </summary>
        public string Name { get; set; } = "";

    }
}
