/*
 * Serves every data-access class: Execute returns the affected row count, and Query runs a reader
 * and turns each row into a T with the caller's read function. Both build their command through
 * CreateCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace DAL
{
    /// <summary>
    /// Runs SQL on a connection under a lock on it; the values are passed as the parameters @p0,
    /// @p1, ... in order.
    /// </summary>
    internal static class SqliteConnectionExtensions
    {
        public static int Execute(this SqliteConnection connection, string sql, params object[] values)
        {
            // Locking the connection object makes calls from several threads on one shared
            // connection run one at a time.
            lock (connection)
            {
                using (var command = CreateCommand(connection, sql, values))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        public static List<T> Query<T>(this SqliteConnection connection, Func<IDataRecord, T> read, string sql, params object[] values)
        {
            lock (connection)
            {
                // The command and the reader are disposed before the lock is released, so every
                // row is read into the list before another caller can use the connection.
                using (var command = CreateCommand(connection, sql, values))
                using (var reader = command.ExecuteReader())
                {
                    var rows = new List<T>();
                    while (reader.Read())
                    {
                        rows.Add(read(reader));
                    }
                    return rows;
                }
            }
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] values)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                // A null is sent as DBNull.Value so that it is stored as SQL NULL. For example,
                // the values ("a", null) bind @p0 to a and @p1 to NULL.
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
