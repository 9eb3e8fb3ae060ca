/*
 * Calls the changeAddin program's non-public static Main through reflection on a .addin file with
 * a unique name in the common application data folder. Dispose deletes the file after each test.
 * The tests check that every Assembly element is rewritten with the arguments after the file name
 * joined by a space, and that a malformed or missing file is left as it was.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace changeAddin.Tests
{
    public class ProgramTests : IDisposable
    {
        // The program names its manifest relative to the common application data folder.
        private readonly string name = "changeAddin-test-" + Guid.NewGuid().ToString("N") + ".addin";
        private string FullPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), name);

        /// <summary>
        /// The arguments are wrapped in an object array so that the string array reaches Main as
        /// its single parameter.
        /// </summary>
        private static void RunProgram(params string[] args) =>
            Type.GetType("changeAddin.Program, changeAddin")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { args });

        /// <summary>
        /// File.Delete does not throw when the file is already gone, as it is after the second
        /// test.
        /// </summary>
        public void Dispose() => File.Delete(FullPath);

        [Fact]
        public void Main_RewritesEveryAssemblyElementWithTheJoinedWords()
        {
            File.WriteAllText(FullPath,
                "<RevitAddIns><AddIn Type=\"Application\"><Assembly>old.dll</Assembly><Name>A</Name></AddIn>" +
                "<AddIn Type=\"Command\"><Assembly>other.dll</Assembly><Name>B</Name></AddIn></RevitAddIns>");

            // The words after the file name join into "C:\Program Files\My Addin.dll", which is
            // how a path containing a space is passed.
            RunProgram(name, "C:\\Program Files\\My", "Addin.dll");

            var doc = new System.Xml.XmlDocument();
            doc.Load(FullPath);
            var assemblies = doc.GetElementsByTagName("Assembly");
            Assert.Equal(2, assemblies.Count);
            Assert.All(assemblies.Cast<System.Xml.XmlNode>(), n => Assert.Equal("C:\\Program Files\\My Addin.dll", n.InnerText));
            // Only Assembly elements change, and the Name elements keep their values and order.
            Assert.Equal(new[] { "A", "B" }, doc.GetElementsByTagName("Name").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void Main_LeavesAMalformedOrMissingFileAsItWas()
        {
            // The root element is never closed, so the XML cannot load and the text must stay byte
            // for byte the same.
            const string malformed = "<RevitAddIns><Assembly>old.dll</Assembly>";
            File.WriteAllText(FullPath, malformed);
            RunProgram(name, "new.dll");
            Assert.Equal(malformed, File.ReadAllText(FullPath));

            File.Delete(FullPath);
            RunProgram(name, "new.dll");
            // A missing manifest is not created by the program.
            Assert.False(File.Exists(FullPath));
        }
    }
}
