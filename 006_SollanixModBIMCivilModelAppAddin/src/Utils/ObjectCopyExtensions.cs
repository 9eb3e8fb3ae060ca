/*
 * Makes a shallow field-by-field copy of an object through reflection. The copy gets its own field
 * slots, but reference-type fields still point at the same objects as the source.
 */
using System;
using System.Reflection;

namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// 对象的副本，编辑副本不影响原对象
    /// </summary>
    public static class ObjectCopyExtensions
    {
        /// <summary>
        /// 同类型的新对象，复制本程序集内各层声明的字段（事件订阅不复制）
        /// </summary>
        public static T ToObjectCopy<T>(this T source) where T : class
        {
            if (source == null)
                return null;
            Type type = source.GetType();
            // Creates the runtime type rather than T and accepts a non-public parameterless
            // constructor; a type without any parameterless constructor makes this throw.
            T copy = (T)Activator.CreateInstance(type, true);
            // Walks up the base types only while they belong to the runtime type's assembly, so
            // fields declared in bases from other assemblies keep whatever the constructor set.
            for (Type level = type; level != null && level.Assembly == type.Assembly; level = level.BaseType)
            {
                foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Delegate-typed fields, which hold event subscriptions, are skipped; every
                    // other value is assigned as-is.
                    if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                        field.SetValue(copy, field.GetValue(source));
                }
            }
            return copy;
        }
    }
}
