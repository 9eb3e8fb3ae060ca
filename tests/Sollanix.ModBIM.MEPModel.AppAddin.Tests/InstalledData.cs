using System;
using System.IO;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    /// <summary>
    /// Puts the shipped login configs where an install puts them (the common data folder's
    /// SollaNix\PublicResources\Data) for the tests that start the add-in, and takes them away again.
    /// </summary>
    public sealed class InstalledData : IDisposable
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SollaNix", "PublicResources");
        private readonly bool created = !Directory.Exists(Root);

        public InstalledData()
        {
            string folder = Path.Combine(Root, "Data");
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PublicResources", "Data")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }

        public void Dispose()
        {
            if (created)
                Directory.Delete(Root, true);
        }
    }
}
