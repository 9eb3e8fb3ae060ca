// Stand-in for RaptorDB's mapper delegate: turns one stored document into rows of a view.
using System;

namespace RaptorDB
{
    public delegate void MapFunctionDelgate<V>(IMapAPI api, Guid docid, V doc);
}
