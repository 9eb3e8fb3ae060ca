using System;
using System.IO;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    /// <summary>
    /// The product's data folder as an install leaves it: the shipped login configs in the common data
    /// folder's SollaNix\PublicResources\Data, the shipped settings files (the SollaNix folder beside the
    /// assemblies), and SollaNix\AddIns for the template families the tests install. The folders the
    /// tests made are taken away again.
    /// </summary>
    public sealed class InstalledData : IDisposable
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SollaNix");
        private static readonly string Shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SollaNix");
        private readonly string[] created = Directory.GetDirectories(Shipped).Select(Path.GetFileName).Concat(new[] { "PublicResources", "AddIns" })
            .Select(f => Path.Combine(Root, f)).Where(f => !Directory.Exists(f)).ToArray();

        public InstalledData()
        {
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PublicResources", "Data"), Path.Combine(Root, "PublicResources", "Data"));
            Copy(Shipped, Root);
        }

        private static void Copy(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        public void Dispose()
        {
            foreach (string folder in created)
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
        }
    }
}
