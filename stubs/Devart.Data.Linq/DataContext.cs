// Stand-in for Devart LinqConnect's DataContext: reads the tables of the entity classes through the connection
// that the provider named by the context's ProviderAttribute opens.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Devart.Data.Linq.Mapping;
using Devart.Data.Linq.Provider;

namespace Devart.Data.Linq
{
    public class DataContext
    {
        private readonly string connectionString;
        private IDbConnection connection;

        /// <summary>
        /// The mappingSource argument is ignored here, unlike LinqConnect, which takes the mapping
        /// from it; rows are mapped from the entity's Table and Column attributes in every case.
        /// </summary>
        public DataContext(string connection, MappingSource mappingSource)
        {
            connectionString = connection;
        }

        public DataContext(IDbConnection connection, MappingSource mappingSource)
        {
            this.connection = connection;
        }

        private IDbConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    var attribute = (ProviderAttribute)GetType().GetCustomAttributes(typeof(ProviderAttribute), true).FirstOrDefault();
                    if (attribute == null)
                    {
                        throw new InvalidOperationException("No provider is named for " + GetType().Name + ".");
                    }
                    connection = ((DataProvider)Activator.CreateInstance(attribute.Type)).CreateConnection(connectionString);
                }
                return connection;
            }
        }

        public Table<TEntity> GetTable<TEntity>() where TEntity : class
        {
            return new Table<TEntity>(this);
        }

        /// <summary>
        /// Each call sends its own SELECT of every mapped column and builds new objects for every
        /// row, whereas LinqConnect translates queries to SQL and keeps one tracked object per
        /// primary key.
        /// </summary>
        internal List<TEntity> ReadRows<TEntity>()
        {
            Type type = typeof(TEntity);
            var table = (TableAttribute)type.GetCustomAttributes(typeof(TableAttribute), true).FirstOrDefault();
            var columns = new List<string>();
            var targets = new List<MemberInfo>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var column = (ColumnAttribute)property.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault();
                if (column == null) continue;
                columns.Add("\"" + (column.Name ?? property.Name) + "\"");
                MemberInfo target = property;
                if (!string.IsNullOrEmpty(column.Storage))
                {
                    target = type.GetField(column.Storage, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? (MemberInfo)property;
                }
                targets.Add(target);
            }

            var rows = new List<TEntity>();
            IDbConnection db = Connection;
            bool opened = db.State != ConnectionState.Open;
            if (opened) db.Open();
            try
            {
                using (IDbCommand command = db.CreateCommand())
                {
                    command.CommandText = "SELECT " + string.Join(", ", columns) + " FROM " + (table?.Name ?? type.Name);
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var entity = (TEntity)Activator.CreateInstance(type, true);
                            for (int i = 0; i < targets.Count; i++)
                            {
                                SetValue(entity, targets[i], reader.GetValue(i));
                            }
                            rows.Add(entity);
                        }
                    }
                }
            }
            finally
            {
                if (opened) db.Close();
            }
            return rows;
        }

        private static void SetValue(object entity, MemberInfo target, object value)
        {
            Type memberType = target is FieldInfo field ? field.FieldType : ((PropertyInfo)target).PropertyType;
            Type valueType = Nullable.GetUnderlyingType(memberType) ?? memberType;
            object converted;
            if (value == null || value is DBNull)
            {
                converted = memberType.IsValueType && Nullable.GetUnderlyingType(memberType) == null ? Activator.CreateInstance(memberType) : null;
            }
            else
            {
                converted = Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
            }
            if (target is FieldInfo f) f.SetValue(entity, converted);
            else ((PropertyInfo)target).SetValue(entity, converted);
        }
    }
}
