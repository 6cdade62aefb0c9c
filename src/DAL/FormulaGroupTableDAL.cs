/*
 * Reads and writes rows of FormulaGroupTable, turning each row into a FormulaGroupTable object
 * through Read. All SQL runs through the Query and Execute extensions, which bind the passed
 * values as @p0, @p1 and so on while holding a lock on the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Entity.DbEntities;

namespace DAL
{
    public class FormulaGroupTableDAL
    {
        /// <summary>
        /// The connection is taken once per instance, when the object is built, and always for the
        /// real database.
        /// </summary>
        private readonly Mono.Data.Sqlite.SqliteConnection connection = DataInstanceManager.GetConnection(DatabaseType.RealDatabase);

        public List<FormulaGroupTable> GetAllOrderByIndex(bool asc)
        {
            // Only the fixed words ASC or DESC are appended here, so the query text never holds
            // caller data.
            return connection.Query(Read, "SELECT * FROM FormulaGroupTable ORDER BY sortIndex " + (asc ? "ASC" : "DESC"));
        }

        /// <summary>
        /// null when no group has the identifier.
        /// </summary>
        public FormulaGroupTable GetModel(string identifier)
        {
            return connection.Query(Read, "SELECT * FROM FormulaGroupTable WHERE identifier = @p0", identifier).FirstOrDefault();
        }

        public bool Save(FormulaGroupTable entity)
        {
            return Save(new List<FormulaGroupTable> { entity });
        }

        /// <summary>
        /// Inserts each group, or replaces the one with its identifier.
        /// </summary>
        public bool Save(List<FormulaGroupTable> entities)
        {
            foreach (var entity in entities)
            {
                connection.Execute("INSERT OR REPLACE INTO FormulaGroupTable (identifier, name, groupType, sortIndex) VALUES (@p0, @p1, @p2, @p3)",
                    entity.identifier, entity.name, entity.groupType, entity.sortIndex);
            }
            // Each group is its own statement and no transaction is opened here, so a failing row
            // throws with the earlier rows already written. When nothing throws, the result is
            // always true.
            return true;
        }

        public bool Delete(string identifier)
        {
            connection.Execute("DELETE FROM FormulaGroupTable WHERE identifier = @p0", identifier);
            return true;
        }

        private static FormulaGroupTable Read(IDataRecord record)
        {
            // A NULL identifier makes the string cast throw, while a NULL name becomes null.
            return new FormulaGroupTable
            {
                identifier = (string)record["identifier"],
                name = record["name"] as string,
                groupType = Convert.ToInt32(record["groupType"]),
                sortIndex = Convert.ToInt32(record["sortIndex"])
            };
        }
    }
}
