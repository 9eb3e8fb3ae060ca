// Stand-in for Devart's SQLiteDataProvider: opens a SQLite connection for a LinqConnect context. A data source given
// as a file URL (file:///C:/x.db3, file:////home/x.db3) is turned into the plain path.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace Devart.Data.SQLite.Linq.Provider
{
    public class SQLiteDataProvider : Devart.Data.Linq.Provider.DataProvider
    {
        public override IDbConnection CreateConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            if (builder.TryGetValue("Data Source", out object source) && source is string path
                && path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                builder["Data Source"] = path.StartsWith("file:///", StringComparison.OrdinalIgnoreCase) ? path.Substring(8) : path.Substring(5);
            }
            return new SQLiteConnection(builder.ConnectionString);
        }
    }
}
