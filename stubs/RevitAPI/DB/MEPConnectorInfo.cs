// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPConnectorInfo, what a fitting's connector is in its family.
namespace Autodesk.Revit.DB
{
    public class MEPConnectorInfo
    {
        private readonly Connector connector;

        internal MEPConnectorInfo(Connector connector) { this.connector = connector; }

        /// <summary>A fitting's first connector is its primary one, the second its secondary.</summary>
        public bool IsPrimary => connector.Id == 0;
    }
}
