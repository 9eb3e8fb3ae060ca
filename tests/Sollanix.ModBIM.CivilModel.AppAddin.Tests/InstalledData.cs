using System;
using System.IO;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    /// <summary>
    /// The product's data folders as an install leaves them: the shipped login configs in the common
    /// data folder's SollaNix\PublicResources\Data, and a folder for the template families the tests
    /// install under SollaNix\AddIns. The folders the tests made are taken away again.
    /// </summary>
    public sealed class InstalledData : IDisposable
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SollaNix");
        private readonly string[] created = new[] { "PublicResources", "AddIns" }.Select(f => Path.Combine(Root, f)).Where(f => !Directory.Exists(f)).ToArray();

        public InstalledData()
        {
            string folder = Path.Combine(Root, "PublicResources", "Data");
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PublicResources", "Data")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }

        public void Dispose()
        {
            foreach (string folder in created)
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
        }
    }
}
