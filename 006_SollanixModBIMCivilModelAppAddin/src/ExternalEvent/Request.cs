/*
 * Holds one pending request id, swapped atomically so that Take returns it and resets it to None,
 * so each Make is handled at most once. It also holds the grid the request applies to.
 */
using System.Threading;
using DevExpress.Xpf.Grid;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent
{
    public class Request
    {
        public GridControl g_dbGrid;

        private int m_request;

        public void Make(RequestId request, GridControl dbGrid)
        {
            Interlocked.Exchange(ref m_request, (int)request);

            g_dbGrid = dbGrid;
        }

        public RequestId Take()
        {
            return (RequestId)Interlocked.Exchange(ref m_request, (int)RequestId.None);
        }
    }
}
