// Host example standing in for Revit's loading of an add-in: reads an .addin manifest, loads its
// assembly, starts its application on the stand-in UIControlledApplication, prints the ribbon that
// resulted, runs the named command classes whose buttons are enabled, as Revit does, against a
// stand-in document (a level and a plan view), then shuts the application down. Where a step reaches WPF, which doesn't run here, it prints the
// exception and goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: RevitHost <manifest.addin> [command class ...]");
                return 2;
            }
            string manifest = Path.GetFullPath(args[0]);
            XElement addIn = XDocument.Load(manifest).Descendants("AddIn")
                .First(a => (string)a.Attribute("Type") == "Application");
            string assemblyPath = Path.Combine(Path.GetDirectoryName(manifest), (string)addIn.Element("Assembly"));
            string className = (string)addIn.Element("FullClassName");
            var addInId = new AddInId(new Guid((string)addIn.Element("AddInId")));

            // Revit is a WPF program, where the pack: scheme of resource URIs is known.
            if (!UriParser.IsKnownScheme("pack")) UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            var uiApplication = new UIApplication(new Application());
            var document = new Document { Application = uiApplication.Application };
            using (var transaction = new Transaction(document, "Start"))
            {
                transaction.Start();
                Level level = Level.Create(document, 0);
                level.Name = "Level 1";
                document.ActiveView = ViewPlan.Create(document, ElementId.InvalidElementId, level.Id);
                transaction.Commit();
            }
            uiApplication.ActiveUIDocument = new UIDocument(document);
            var controlled = new UIControlledApplication(uiApplication, addInId);

            Assembly assembly = Assembly.LoadFrom(assemblyPath);
            var application = (IExternalApplication)Activator.CreateInstance(assembly.GetType(className, true));
            Step("OnStartup " + className, () => application.OnStartup(controlled));
            var buttons = new Dictionary<string, PushButton>();
            PrintRibbon(uiApplication, buttons);

            foreach (string command in args.Skip(1))
            {
                // Revit also asks a button's AvailabilityClassName whether its command is
                // available, but this host checks only Enabled and Visible.
                if (!buttons.TryGetValue(command, out PushButton button) || !button.Enabled || !button.Visible)
                {
                    Console.WriteLine("Execute " + command + ": no enabled button runs it");
                    continue;
                }
                Step("Execute " + command, () =>
                {
                    Type type = assembly.GetType(command, true);
                    var instance = (IExternalCommand)Activator.CreateInstance(type);
                    string message = "";
                    Result result = instance.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
                    if (!string.IsNullOrEmpty(message)) Console.WriteLine("  message: " + message);
                    return result;
                });
            }
            Step("OnShutdown " + className, () => application.OnShutdown(controlled));
            return 0;
        }

        private static void Step(string name, Func<Result> step)
        {
            try
            {
                Console.WriteLine(name + ": " + step());
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine(name + ": " + e.GetType().FullName + ": " + e.Message);
            }
        }

        private static void PrintRibbon(UIApplication uiApplication, Dictionary<string, PushButton> buttons)
        {
            foreach (string tab in uiApplication.RibbonTabNames)
            {
                var panels = uiApplication.GetRibbonPanels(tab);
                if (panels.Count == 0) continue;
                Console.WriteLine("tab " + tab);
                foreach (RibbonPanel panel in panels)
                {
                    Console.WriteLine("  panel " + panel.Name);
                    foreach (RibbonItem item in panel.GetItems()) PrintItem(item, "    ", buttons);
                }
            }
        }

        private static void PrintItem(RibbonItem item, string indent, Dictionary<string, PushButton> buttons)
        {
            if (item is PulldownButton pulldown)
            {
                Console.WriteLine(indent + "menu " + pulldown.ItemText);
                foreach (PushButton button in pulldown.GetItems()) PrintItem(button, indent + "  ", buttons);
            }
            else if (item is PushButton button)
            {
                buttons[button.ClassName] = button;
                Console.WriteLine(indent + "button " + button.ItemText + " -> " + button.ClassName + (button.Enabled ? "" : " (disabled)") + (button.Visible ? "" : " (hidden)"));
            }
        }
    }
}
