// Stand-in for RaptorDB's RDBSchema: the base of a view's row; each row names the document it came from.
using System;

namespace RaptorDB
{
    public abstract class RDBSchema
    {
        public Guid docid;
    }
}
