/*
 * Wraps one SQLite database file behind a single connection that every query method opens on
 * demand through OpenConnection and then reuses. A registry of table definitions, filled by
 * AddTable, drives CreateAllTables, TablesAreVerified and AlterMergeTable, so those need at least
 * one AddTable call first. Each SQL statement is built by joining caller-supplied fragments, so
 * callers pass complete, valid SQL pieces. Most database failures show a DevExpress message box
 * and return false, -1 or null instead of throwing. The backup helpers copy the database file to
 * .bak files named by Unix seconds, find the newest one and delete old ones.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using DevExpress.Xpf.Core;

namespace Sollanix.QUAMEVIK.ToolKit.Sqlite
{
    public class DatabaseManager
    {
        /// <summary>
        /// Shared by all query methods. OpenConnection replaces it whenever it is not open. Only
        /// CloseConnection and DeleteDatabase close it.
        /// </summary>
        private SQLiteConnection connection;
        /// <summary>
        /// Used as given for the existence check, file creation and the connection string, so a
        /// relative value resolves against the current working directory. The backup methods join
        /// it to a directory with "\\", so there it acts as a file name.
        /// </summary>
        private string dataBaseFile;
        /// <summary>
        /// Maps table name to the text that follows "CREATE TABLE ". It stays null until the first
        /// AddTable call.
        /// </summary>
        private Dictionary<string, string> tables;

        public DatabaseManager()
        {
            this.dataBaseFile = "config.sqlite";
        }

        /// <summary>
        /// The databasePath argument replaces the initial value.
        /// </summary>
        public DatabaseManager(string databasePath = "database.sqlite")
        {
            this.dataBaseFile = "config.sqlite";
            this.dataBaseFile = databasePath;
        }

        /// <summary>
        /// Evaluation short-circuits: the file is created only when makeDatabase is set and the
        /// file is missing. The message appears only if that creation fails.
        /// </summary>
        public DatabaseManager(bool makeDatabase, string databasePath = "database.sqlite")
        {
            this.dataBaseFile = "config.sqlite";
            this.dataBaseFile = databasePath;
            if (makeDatabase && !this.DatabaseExists() && !this.CreateDatabase())
            {
                DXMessageBox.Show("数据库创建异常！");
            }
        }

        /// <summary>
        /// columnDef is the whole column definition. For example, ("Users", "Age INTEGER DEFAULT
        /// 0") runs "ALTER TABLE Users ADD COLUMN Age INTEGER DEFAULT 0".
        /// </summary>
        public bool AddColumnToTable(string tableName, string columnDef)
        {
            if (this.OpenConnection())
            {
                try
                {
                    var sQLiteCommand = new SQLiteCommand("ALTER TABLE " + tableName + " ADD COLUMN " + columnDef, this.connection);
                    sQLiteCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show(string.Format("ERROR AddingColumn({0},{1}): {2}", tableName, columnDef, ex.Message));
                    return false;
                }
            }

            return false;
        }

        public void AddTable(string tableName, string tableString)
        {
            if (this.tables == null)
            {
                this.tables = new Dictionary<string, string>();
            }
            // Dictionary.Add throws ArgumentException if the name is already registered.
            this.tables.Add(tableName, tableString);
        }

        /// <summary>
        /// Rebuilds a table under a new definition. It creates a temporary table, copies the rows,
        /// drops the original and renames the copy to the original name.
        /// </summary>
        public bool AlterMergeTable(string tableName, string newDefinition)
        {
            if (this.OpenConnection())
            {
                try
                {
                    string key;
                    var random = new Random();
                    // Appends random digits 0–8 until the name is not a registered key. For
                    // example, if "temp_table" is registered, the name might become "temp_table3".
                    // Only registered names are checked, not the tables in the file.
                    for (key = "temp_table"; this.tables.ContainsKey(key); key += random.Next(9))
                    {
                    }
                    this.CreateDatabaseTables(key + " (" + newDefinition + ")");
                    // SELECT * fills columns by position, so the new definition must have the same
                    // number of columns in a compatible order.
                    var cmd = new SQLiteCommand("INSERT INTO " + key + " SELECT * FROM " + tableName, this.connection);
                    cmd.ExecuteNonQuery();
                    
                    // The original is dropped only after the copy succeeds. If the rename then
                    // fails, the data remains only under the temporary name.
                    cmd = new SQLiteCommand("DROP TABLE " + tableName, this.connection);
                    cmd.ExecuteNonQuery();
                    
                    cmd = new SQLiteCommand("ALTER TABLE " + key + " RENAME TO " + tableName, this.connection);
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show(string.Format("ERROR AltMerge({0},{1}): {2}", tableName, newDefinition, ex.Message));
                    return false;
                }
            }

            return false;
        }

        public void CloseConnection()
        {
            if (this.connection != null && this.connection.State != System.Data.ConnectionState.Closed)
            {
                this.connection.Close();
            }
        }

        public bool CreateAllTables()
        {
            if (this.OpenConnection())
            {
                // Each CREATE TABLE error, such as the table already existing, is swallowed and
                // the loop goes on. The method returns true whenever the connection opened.
                foreach (var value in this.tables.Values)
                    try
                    {
                        var sQLiteCommand = new SQLiteCommand("CREATE TABLE " + value, this.connection);
                        sQLiteCommand.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                return true;
            }

            return false;
        }

        public void CreateBackup(string dbPath)
        {
            // Whole seconds since the Unix epoch. For example, 90.7 seconds gives "90.bak",
            // written relative to the current directory. Two backups in the same second overwrite
            // each other.
            var timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
            this.CreateBackup(dbPath, ((long)timeSpan.TotalSeconds) + ".bak");
        }

        public void CreateBackup(string dbPath, string fileName)
        {
            // GetFullPath resolves a relative fileName against the current directory, so its
            // folder can be created before the copy.
            var directoryPath = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            // If the database file is missing at dbPath, nothing is copied and no error is
            // reported.
            if (File.Exists(dbPath + "\\" + this.dataBaseFile))
            {
                File.Copy(dbPath + "\\" + this.dataBaseFile, fileName, true);
            }
        }

        public bool CreateDatabase()
        {
            try
            {
                SQLiteConnection.CreateFile(this.dataBaseFile);
                return true;
            }
            catch (Exception ex)
            {
                DXMessageBox.Show("创建数据库错误 " + ex.StackTrace);
                return false;
            }
        }

        public bool CreateDatabaseTables(string tableString)
        {
            if (this.OpenConnection())
            {
                try
                {
                    var sQLiteCommand = new SQLiteCommand("CREATE TABLE " + tableString, this.connection);
                    sQLiteCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show("创建数据库表异常 " + ex.Message);
                    return false;
                }
            }

            return false;
        }

        public bool DatabaseExists()
        {
            try
            {
                return File.Exists(this.dataBaseFile);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show("检查数据库存在 " + ex.StackTrace);
                return false;
            }
        }

        public bool DeleteDatabase()
        {
            try
            {
                // The connection is closed first so the file is not held open. Success is then
                // judged by checking the file again.
                this.CloseConnection();
                File.Delete(this.dataBaseFile);
                return !File.Exists(this.dataBaseFile);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show("删除数据库异常 " + ex.StackTrace);
                return false;
            }
        }

        public bool DeleteFromTable(string tableName, string options)
        {
            if (this.OpenConnection())
            {
                try
                {
                    // options is the condition without the WHERE keyword, for example "Id = 3".
                    var sQLiteCommand = new SQLiteCommand("DELETE FROM " + tableName + " WHERE " + options, this.connection);
                    sQLiteCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show("数据库删除失败 " + ex.StackTrace);
                    return false;
                }
            }

            return false;
        }

        public string GetMostRecentBackup(string backupPath)
        {
            FileInfo result = null;
            var t = DateTime.MinValue;
            // Keeps the file with the latest CreationTimeUtc. The comparison is strict, so on
            // equal times the file found first wins. Only the file name is returned, not the full
            // path, or null when there are no .bak files.
            foreach (var itemPath in Directory.GetFiles(backupPath, "*.bak", SearchOption.TopDirectoryOnly))
            {
                var fileInfo = new FileInfo(itemPath);
                if (fileInfo.CreationTimeUtc.Subtract(t).TotalSeconds > 0.0)
                {
                    result = fileInfo;
                    t = fileInfo.CreationTimeUtc;
                }
            }
            if (result == null)
            {
                return null;
            }
            return result.Name;
        }

        public int InsertIntoTable(string tableName, string fields, string values)
        {
            if (this.OpenConnection())
            {
                try
                {
                    var sQLiteCommand = new SQLiteCommand("INSERT INTO " + tableName + " (" + fields + ") values (" + values + ")", this.connection);
                    sQLiteCommand.ExecuteNonQuery();
                    // last_insert_rowid is scoped to this same connection, so it reports the row
                    // just inserted.
                    sQLiteCommand = new SQLiteCommand("select last_insert_rowid()", this.connection);
                    // The scalar comes back as a long. Casting it to int wraps rowids above
                    // int.MaxValue under default unchecked arithmetic.
                    return (int)(long)sQLiteCommand.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show("插入数据库异常 " + ex.StackTrace);
                    return -1;
                }
            }

            return -1;
        }

        public bool OpenConnection()
        {
            // An already open connection is reused. Any other state, including null, closed or
            // broken, gets a fresh connection object.
            if (this.connection != null && this.connection.State == System.Data.ConnectionState.Open)
            {
                return true;
            }
            try
            {
                this.connection = new SQLiteConnection("Data Source=" + this.dataBaseFile);
                this.connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                DXMessageBox.Show("打开数据库错误 " + ex.Message);
                return false;
            }
        }

        public void PurgeBackups(string applicationPath, int dayLimit)
        {
            var directoryInfo = new DirectoryInfo(applicationPath);
            if (directoryInfo.Exists)
            {
                foreach (var itemPath in Directory.GetFiles(applicationPath, "*.bak", SearchOption.TopDirectoryOnly))
                {
                    var fileInfo = new FileInfo(itemPath);
                    // Age is truncated to whole days before the comparison. With dayLimit 7, a
                    // file 7.9 days old gives 7 > 7, so it is kept; a file 8.1 days old is
                    // deleted. A missing directory does nothing.
                    if ((int)DateTime.UtcNow.Subtract(fileInfo.CreationTimeUtc).TotalDays > dayLimit)
                    {
                        fileInfo.Delete();
                    }
                }
            }
        }

        public void RestoreBackup(string applicationPath, string fileName)
        {
            // The current database is backed up first, as a timestamped .bak in the current
            // directory, before the copy overwrites it.
            this.CreateBackup(applicationPath);
            File.Copy(fileName, applicationPath + "\\" + this.dataBaseFile, true);
        }

        public SQLiteDataReader SelectFromTable(string fields, string tableName, string options)
        {
            if (this.OpenConnection())
            {
                try
                {
                    // options holds everything after the table name, for example "WHERE Id = 3
                    // ORDER BY Name". The caller owns the returned reader and must close it.
                    var sQLiteCommand = new SQLiteCommand("SELECT " + fields + " FROM " + tableName + " " + options, this.connection);
                    return sQLiteCommand.ExecuteReader();
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show("数据库查询失败 " + ex.Message);
                    return null;
                }
            }

            return null;
        }

        public bool TableHasColumn(string tableName, string columnName)
        {
            if (this.OpenConnection())
            {
                try
                {
                    var sQLiteCommand = new SQLiteCommand("pragma table_info(" + tableName + ")", this.connection);
                    var sQLiteDataReader = sQLiteCommand.ExecuteReader();
                    bool result = false;
                    while (sQLiteDataReader.Read())
                    {
                        if (sQLiteDataReader.GetValue(1).ToString().Equals(columnName))
                        {
                            result = true;
                            break;
                        }
                    }
                    sQLiteDataReader.Close();
                    return result;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show("检查表列异常 " + ex.Message);
                    return false;
                }
            }

            return false;
        }

        public bool TablesAreVerified()
        {
            if (this.OpenConnection())
            {
                try
                {
                    var sQLiteCommand = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' ORDER BY name", this.connection);
                    var sQLiteDataReader = sQLiteCommand.ExecuteReader();
                    var list = new List<string>();
                    // Starts from every registered name and crosses off each one found in
                    // sqlite_master. Extra tables in the file are ignored, and an empty registry
                    // gives true.
                    foreach (var item in this.tables.Keys)
                    {
                        list.Add(item);
                    }
                    while (sQLiteDataReader.Read())
                    {
                        string item = sQLiteDataReader.GetValue(0).ToString();
                        if (list.Contains(item))
                        {
                            list.Remove(item);
                        }
                    }
                    sQLiteDataReader.Close();
                    return list.Count <= 0;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show("数据库验证失败 " + ex.Message);
                    return false;
                }
            }

            return false;
        }

        public bool UpdateTable(string tableName, string setString, string options)
        {
            if (this.OpenConnection())
            {
                try
                {
                    // Neither keyword is added here. setString must include SET and options must
                    // include WHERE, for example "SET Name='a'" and "WHERE Id=1".
                    var sQLiteCommand = new SQLiteCommand("UPDATE " + tableName + " " + setString + " " + options, this.connection);
                    sQLiteCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show(string.Format("更新表异常 TABE:[{0}] --FAILED TO SET-- [{1}] ERROR:{2}", tableName, setString, ex.Message));
                    return false;
                }
            }

            return false;
        }
    }
}
