namespace DAL
{
    public class WorkSpaceTableDAL
    {
        private readonly Mono.Data.Sqlite.SqliteConnection connection;

        public WorkSpaceTableDAL(DatabaseType databaseType)
        {
            connection = DataInstanceManager.GetConnection(databaseType);
        }

        /// <summary>
        /// Sets the modify time of the workspace, adding its row when missing.
        /// </summary>
        public bool UpdateModifyTime(string identifier, string modifyTime)
        {
            connection.Execute("INSERT OR REPLACE INTO WorkSpaceTable (identifier, modifyTime) VALUES (@p0, @p1)", identifier, modifyTime);
            return true;
        }
    }
}
