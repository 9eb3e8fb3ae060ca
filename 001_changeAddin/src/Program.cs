/*
 * Replaces the text of every Assembly element in an XML file under the common application data
 * folder. Main builds the file path from the first argument and joins the other arguments with
 * spaces to form the new text. UpdateAssemblyNodeData then loads the file, sets each Assembly
 * element's first child value and saves.
 */
using System;
using System.IO;
using System.Xml;

namespace changeAddin
{
    class Program
    {
        static void Main(string[] args)
        {
            string pathAddXml = "";
            pathAddXml = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string PathData = "";
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // The first argument is a path relative to the common application data folder.
                    // For example, args "x.addin", "C:\My", "Dir" give the new text "C:\My Dir".
                    if (i == 0)
                        pathAddXml = pathAddXml + "\\" + args[i];
                    else
                        PathData = PathData + args[i] + " ";
                }
                // Trim removes the trailing space the loop leaves. With one argument, the new text
                // is empty.
                UpdateAssemblyNodeData(pathAddXml, PathData.Trim());
            }
        }

        public static void UpdateAssemblyNodeData(string xmlFilePath, string newAssemblyData)
        {
            if (!String.IsNullOrEmpty(xmlFilePath) && File.Exists(xmlFilePath))
            {
                XmlDocument xmlDocToModify = new XmlDocument();
                xmlDocToModify.XmlResolver = null;
                try
                {
                    xmlDocToModify.Load(xmlFilePath);
                }
                catch
                {
                    // A file that fails to parse is left unchanged.
                    xmlDocToModify = null;
                }
                if (xmlDocToModify != null)
                {
                    //Find all the nodes with the name Assembly
                    XmlNodeList assemblyNodeList = xmlDocToModify.GetElementsByTagName("Assembly");
                    if (assemblyNodeList != null)
                    {
                        //Loop throug all the nodes with the name Assembly
                        foreach (XmlNode assemblyNode in assemblyNodeList)
                        {
                            //update the nodes only if they are not null and have attributes                           
                            if (assemblyNode != null && assemblyNode.Attributes != null)
                            {
                                //Set the new assembly data
                                assemblyNode.FirstChild.Value = newAssemblyData;
                                // The file is saved again after each updated element.
                                xmlDocToModify.Save(xmlFilePath);
                            }
                        }
                    }
                }
            }

        }
    }
}
