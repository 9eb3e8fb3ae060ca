using System;
using System.IO;

namespace Sollanix.QUAMEVIK.ToolKit.Tests
{
    /// <summary>
    /// Puts the login configs shipped with the toolkit where an install puts them, the common data
    /// folder's SollaNix\PublicResources\Data, and takes them away again.
    /// </summary>
    public sealed class LoginData : IDisposable
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SollaNix");
        public static readonly string Folder = Path.Combine(Root, "PublicResources", "Data");
        private readonly bool created;

        public LoginData()
        {
            created = !Directory.Exists(Folder);
            Directory.CreateDirectory(Folder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PublicResources", "Data")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)), true);
            }
        }

        public void Dispose()
        {
            if (created)
            {
                Directory.Delete(Path.Combine(Root, "PublicResources"), true);
            }
        }
    }
}
