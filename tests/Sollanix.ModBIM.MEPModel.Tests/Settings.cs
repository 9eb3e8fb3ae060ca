using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// Points a settings singleton at a copy of its shipped file (SollaNix/ beside the assembly, as
    /// the data folder holds it) and makes it the shared instance, read as its first use reads it.
    /// </summary>
    internal static class Settings
    {
        public static string Copy(string shippedFile)
        {
            string copy = Path.Combine(Path.GetTempPath(), "mep-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SollaNix", shippedFile), copy);
            return copy;
        }

        public static T Use<T>(string file) where T : class
        {
            T instance = Unread<T>(file);
            typeof(T).GetMethod("ReadData").Invoke(instance, null);
            return instance;
        }

        /// <summary>
        /// The shared instance at its defaults, for settings whose file names the code hides (it
        /// reads no file of them).
        /// </summary>
        public static T Unread<T>(string file = null) where T : class
        {
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Static);
            fields.Single(f => f.FieldType == typeof(string)).SetValue(null, file);
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            fields.Single(f => f.FieldType == typeof(T)).SetValue(null, instance);
            return instance;
        }
    }
}
