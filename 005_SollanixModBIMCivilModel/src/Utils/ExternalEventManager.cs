using System;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// Runs an action later, when Revit hands the add-in a valid API context through an external
    /// event. Each raise makes its own event, which carries the action and its argument.
    /// </summary>
    public static class ExternalEventManager
    {
        private class Handler<T> : IExternalEventHandler
        {
            private readonly Action<T> action;
            private readonly string name;
            private readonly T argument;

            public Handler(Action<T> action, string name, T argument)
            {
                this.action = action;
                this.name = name;
                this.argument = argument;
            }

            public void Execute(UIApplication app)
            {
                action(argument);
            }

            public string GetName()
            {
                return name;
            }
        }

        public static void RaiseEvent<T>(Action<T> handler, string name, T arg)
        {
            ExternalEvent.Create(new Handler<T>(handler, name, arg)).Raise();
        }
    }
}
