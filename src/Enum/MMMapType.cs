/*
 * Map entries are either a Group, which is 0, or an Item, which is 1.
 */
namespace Business.Enum
{
    public enum MMMapType
    {
        Group,
        Item,
    }
}
