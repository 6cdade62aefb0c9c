using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Mono.Data.Sqlite;

namespace DAL
{
    /// <summary>
    /// Keeps one open SQLite connection per database type and runs changes in transactions. A
    /// connection is used under a lock on itself, so one thread at a time works on it.
    /// </summary>
    public static class DataInstanceManager
    {
        private static readonly Dictionary<DatabaseType, SqliteConnection> connections = new Dictionary<DatabaseType, SqliteConnection>();

        /// <summary>
        /// The connection to &lt;DataPath&gt;/&lt;type&gt;.db, opened and given its tables on first use.
        /// </summary>
        public static SqliteConnection GetConnection(DatabaseType databaseType)
        {
            lock (connections)
            {
                if (!connections.TryGetValue(databaseType, out var connection))
                {
                    string file = Path.Combine(Common.Utils.DataPath, databaseType + ".db");
                    connection = new SqliteConnection("Data Source=" + file);
                    connection.Open();
                    using (var reader = new StreamReader(typeof(DataInstanceManager).Assembly.GetManifestResourceStream("Business.DAL.Schema.sql")))
                    {
                        connection.Execute(reader.ReadToEnd());
                    }
                    connections.Add(databaseType, connection);
                }
                return connection;
            }
        }

        /// <summary>
        /// Runs changeAction in one transaction on the real database. On an exception the
        /// transaction is rolled back, then errorAction gets the exception, or it is thrown again
        /// when errorAction is null. isAsync runs the same on a pool thread.
        /// </summary>
        public static void DataTransactionChangeAction(Action changeAction, Action<Exception> errorAction, bool isAsync)
        {
            if (isAsync)
            {
                Task.Run(() => DataTransactionChangeAction(changeAction, errorAction, false));
                return;
            }
            var connection = GetConnection(DatabaseType.RealDatabase);
            lock (connection)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        changeAction();
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        transaction.Rollback();
                        if (errorAction == null)
                        {
                            throw;
                        }
                        errorAction(e);
                    }
                }
            }
        }
    }
}
