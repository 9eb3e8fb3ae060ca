// Stand-in for Devart LinqConnect's data provider base: a provider opens the ADO.NET connection for a connection string.
using System.Data;

namespace Devart.Data.Linq.Provider
{
    public abstract class DataProvider
    {
        public abstract IDbConnection CreateConnection(string connectionString);
    }
}
