// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.ExternalEvent. Raising queues the event; the handler runs the next
// time the stand-in application is idle (UIApplication.RaiseIdling), with that application.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// This stub has no CreateJournalable, which Revit's ExternalEvent offers.
    /// </summary>
    public class ExternalEvent : IDisposable
    {
        internal static readonly List<ExternalEvent> Raised = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;
        private bool disposed;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) =>
            new ExternalEvent(handler ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(handler)));

        public bool IsPending => Raised.Contains(this);

        public ExternalEventRequest Raise()
        {
            if (disposed) return ExternalEventRequest.Denied;
            if (IsPending) return ExternalEventRequest.Pending;
            Raised.Add(this);
            return ExternalEventRequest.Accepted;
        }

        internal void Run(UIApplication application) => handler.Execute(application);

        public void Dispose()
        {
            disposed = true;
            Raised.Remove(this);
        }
    }
}
