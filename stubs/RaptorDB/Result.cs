// Stand-in for RaptorDB's query result: the rows a view returned.
using System.Collections.Generic;

namespace RaptorDB
{
    public class Result
    {
        public Result(List<object> rows)
        {
            Rows = rows;
        }

        public int Count => Rows.Count;
        public List<object> Rows { get; }
    }
}
