using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    /// <summary>
    /// Makes a settings singleton the shared instance, fresh or read from a shipped file, so a view
    /// model starts from settings the test sets rather than from the user's data folder.
    /// </summary>
    internal static class Settings
    {
        /// <summary>Points the singleton at a copy of its shipped file (SollaNix/ beside the assembly) and makes it the shared instance.</summary>
        public static T Use<T>(string shippedFile) where T : class
        {
            string copy = Path.Combine(Path.GetTempPath(), "mep-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SollaNix", shippedFile), copy);
            typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single(f => f.FieldType == typeof(string)).SetValue(null, copy);
            T instance = Fresh<T>();
            typeof(T).GetMethod("ReadData").Invoke(instance, null);
            return instance;
        }

        public static T Fresh<T>() where T : class
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single(f => f.FieldType == typeof(T)).SetValue(null, instance);
            return instance;
        }
    }
}
