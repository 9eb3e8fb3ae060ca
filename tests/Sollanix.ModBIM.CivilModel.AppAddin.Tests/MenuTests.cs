/*
 * Loads the embedded menu file into a fresh UIControlledApplication and checks the push buttons on
 * the panels it builds. There must be exactly one button for each concrete public IExternalCommand
 * that no other type derives from. Each button's assembly and class must also load and offer a
 * public parameterless constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class MenuTests
    {
        [Fact]
        public void Menu_HasAButtonForEveryPublicCommand_EachNamingAClassRevitCanCreate()
        {
            Assembly assembly = typeof(Command.BaseCommand).Assembly;
            var uiApplication = new UIApplication(new Application());
            var application = new UIControlledApplication(uiApplication, new AddInId(Guid.NewGuid(), "CivilModel"));

            var tabs = new MenuManager().GetConfigTabs(assembly.GetManifestResourceStream("Sollanix.ModBIM.CivilModel.AppAddin.MenuFiles.Menu.menu"), assembly.Location);
            Assert.True(MenuManager.ApplyConfigTabs(application, tabs));

            var buttons = uiApplication.GetRibbonPanels("CivilModel Check Drawing Tools").SelectMany(p => p.GetItems()).Cast<PushButton>().ToList();
            Type[] types;
            // GetTypes throws if some types fail to load; the catch keeps the ones that did load,
            // so the comparison still runs.
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            // Every public command but the bases the others derive from.
            bool IsCommand(Type t) => t.GetInterfaces().Contains(typeof(IExternalCommand));
            var commands = types.Where(t => t.IsPublic && !t.IsAbstract && IsCommand(t) && !types.Any(o => o.BaseType == t));
            // Both name lists are sorted before comparing, so menu order doesn't matter, but a
            // duplicate button or a missing one fails the test.
            Assert.Equal(commands.Select(c => c.FullName).OrderBy(n => n), buttons.Select(b => b.ClassName).OrderBy(n => n));
            // Revit creates the class named in the assembly named, through its public constructor without arguments.
            Assert.All(buttons, b => Assert.NotNull(Assembly.LoadFrom(b.AssemblyName).GetType(b.ClassName, true).GetConstructor(Type.EmptyTypes)));
        }
    }
}
