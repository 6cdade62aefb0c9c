/*
 * Recycle record kinds are Project 1, File 2 and Group 3, so the default zero names none of them.
 */
namespace Business.Enum
{
    public enum RecycleRecordType
    {
        Project = 1,
        File,
        Group
    }
}
