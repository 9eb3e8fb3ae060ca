using System;
using System.Linq;
using System.Reflection;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    /// <summary>
    /// Makes a fresh, unread settings singleton the shared instance, so a view model starts from
    /// settings the test sets rather than from the user's data folder.
    /// </summary>
    internal static class Settings
    {
        public static T Fresh<T>() where T : class
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single(f => f.FieldType == typeof(T)).SetValue(null, instance);
            return instance;
        }
    }
}
