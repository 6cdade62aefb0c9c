/*
 * Reads and writes rows of FormulaItemTable, each tied to a group by groupId. It uses the same
 * locked, parameterised Query and Execute helpers as the group table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Entity.DbEntities;

namespace DAL
{
    public class FormulaItemTableDAL
    {
        private readonly Mono.Data.Sqlite.SqliteConnection connection = DataInstanceManager.GetConnection(DatabaseType.RealDatabase);

        /// <summary>
        /// The symbols of one group, ordered by their index.
        /// </summary>
        public List<FormulaItemTable> GetAllOrderByIndex(string groupId, bool asc)
        {
            // The group id is bound as @p0. A null groupId matches no row, because = NULL is never
            // true in SQL.
            return connection.Query(Read, "SELECT * FROM FormulaItemTable WHERE groupId = @p0 ORDER BY sortIndex " + (asc ? "ASC" : "DESC"), groupId);
        }

        public bool Save(FormulaItemTable entity)
        {
            return Save(new List<FormulaItemTable> { entity });
        }

        /// <summary>
        /// Inserts each symbol, or replaces the one with its identifier.
        /// </summary>
        public bool Save(List<FormulaItemTable> entities)
        {
            foreach (var entity in entities)
            {
                connection.Execute("INSERT OR REPLACE INTO FormulaItemTable (identifier, groupId, latex, sortIndex) VALUES (@p0, @p1, @p2, @p3)",
                    entity.identifier, entity.groupId, entity.latex, entity.sortIndex);
            }
            // An error throws out of the loop with the earlier symbols already written. Otherwise
            // the result is true.
            return true;
        }

        public bool DeleteByGroup(string groupId)
        {
            // Removes every symbol of the group, and reports true even when no row matched.
            connection.Execute("DELETE FROM FormulaItemTable WHERE groupId = @p0", groupId);
            return true;
        }

        private static FormulaItemTable Read(IDataRecord record)
        {
            // A NULL latex or groupId becomes null, and sortIndex is converted from the stored
            // integer.
            return new FormulaItemTable
            {
                identifier = (string)record["identifier"],
                groupId = record["groupId"] as string,
                latex = record["latex"] as string,
                sortIndex = Convert.ToInt32(record["sortIndex"])
            };
        }
    }
}
