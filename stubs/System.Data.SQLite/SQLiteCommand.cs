// Stand-in for System.Data.SQLite's SQLiteCommand: hands every call on to Mono.Data.Sqlite's command.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private SQLiteConnection connection;

        /// <summary>
        /// System.Data.SQLite also has constructors without text or a connection, but this stub has
        /// only this one.
        /// </summary>
        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            inner.CommandText = commandText;
            DbConnection = connection;
        }

        public override string CommandText { get => inner.CommandText; set => inner.CommandText = value; }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override bool DesignTimeVisible { get => inner.DesignTimeVisible; set => inner.DesignTimeVisible = value; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }

        protected override DbConnection DbConnection
        {
            get => connection;
            set
            {
                connection = (SQLiteConnection)value;
                inner.Connection = connection?.Inner;
            }
        }

        /// <summary>
        /// System.Data.SQLite exposes Parameters as its own SQLiteParameterCollection, which has
        /// AddWithValue, but here only the base DbParameterCollection of Mono's parameters is
        /// given.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = (SqliteTransaction)value; }

        public override void Cancel() => inner.Cancel();
        public override int ExecuteNonQuery() => inner.ExecuteNonQuery();
        public override object ExecuteScalar() => inner.ExecuteScalar();
        public override void Prepare() => inner.Prepare();
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();

        public new SQLiteDataReader ExecuteReader() => new SQLiteDataReader(inner.ExecuteReader());
        public new SQLiteDataReader ExecuteReader(CommandBehavior behavior) => new SQLiteDataReader(inner.ExecuteReader(behavior));
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
