/*
 * Names the database that a data-access class asks DataInstanceManager.GetConnection for.
 */
namespace DAL
{
    public enum DatabaseType
    {
        RealDatabase,
    }
}
