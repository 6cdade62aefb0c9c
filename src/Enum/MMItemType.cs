/*
 * Item kinds: Normal is zero, so an unset value reads Normal, and FlowChart is one.
 */
namespace Business.Enum
{
    public enum MMItemType
    {
        Normal  = 0,
        FlowChart,
    }
}
