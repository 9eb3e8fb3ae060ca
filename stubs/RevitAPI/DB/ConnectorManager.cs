// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorManager, an element's connectors.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ConnectorManager
    {
        private readonly List<Connector> connectors = new List<Connector>();

        internal ConnectorManager() { }

        internal void Add(Connector connector) => connectors.Add(connector);

        public ConnectorSet Connectors
        {
            get
            {
                var set = new ConnectorSet();
                foreach (Connector c in connectors) set.Insert(c);
                return set;
            }
        }

        public ConnectorSet UnusedConnectors
        {
            get
            {
                var set = new ConnectorSet();
                foreach (Connector c in connectors.Where(c => !c.IsConnected)) set.Insert(c);
                return set;
            }
        }

        public Connector Lookup(int index) => connectors.FirstOrDefault(c => c.Id == index);

        internal static ConnectorManager Of(Element element) =>
            element is MEPCurve curve ? curve.ConnectorManager : (element as FamilyInstance)?.MEPModel?.ConnectorManager;
    }
}
