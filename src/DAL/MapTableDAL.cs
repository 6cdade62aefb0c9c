/*
 * Writes map rows into MapTable on whichever database the caller picks. Each map is one INSERT OR
 * REPLACE statement, run through the locked Execute helper.
 */
using System.Collections.Generic;
using Entity.DbEntities;

namespace DAL
{
    public class MapTableDAL
    {
        private readonly Mono.Data.Sqlite.SqliteConnection connection;

        /// <summary>
        /// The caller chooses the connection here, while the formula DAL classes always use the
        /// real database.
        /// </summary>
        public MapTableDAL(DatabaseType databaseType)
        {
            connection = DataInstanceManager.GetConnection(databaseType);
        }

        /// <summary>
        /// Inserts each map, or replaces the one with its identifier.
        /// </summary>
        public bool Save(List<MapTable> entities)
        {
            foreach (var entity in entities)
            {
                connection.Execute("INSERT OR REPLACE INTO MapTable (identifier, name, parentIdentifier, workSpaceIdentifier, fileType, modifyPriority, modifyTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    entity.identifier, entity.name, entity.parentIdentifier, entity.workSpaceIdentifier, entity.fileType, entity.modifyPriority, entity.modifyTime);
            }
            // True is returned whenever no statement throws.
            return true;
        }
    }
}
