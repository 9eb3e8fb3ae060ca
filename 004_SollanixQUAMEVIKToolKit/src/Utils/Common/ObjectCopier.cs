using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// 对象复制
    /// </summary>
    public static class ObjectCopier
    {
        /// <summary>
        /// A deep copy made by writing the object with the DataContractSerializer and reading it
        /// back; knownTypes are the types its members may hold.
        /// </summary>
        public static T DeepCopyWithDataContractSerializer<T>(this T source, params Type[] knownTypes)
        {
            var serializer = new DataContractSerializer(typeof(T), knownTypes);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, source);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Copies every readable property of source to the writable property of the same name and
        /// a fitting type on target.
        /// </summary>
        public static void CopySameNameProperties(object source, object target)
        {
            if (source == null || target == null)
            {
                return;
            }

            foreach (var property in source.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var targetProperty = target.GetType().GetProperty(property.Name);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.GetIndexParameters().Length == 0
                    && targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
                {
                    targetProperty.SetValue(target, property.GetValue(source));
                }
            }
        }
    }
}
