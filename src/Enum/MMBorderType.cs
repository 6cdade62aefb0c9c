/*
 * Six border shape kinds, numbered from zero in their declared order.
 */
namespace Business.Enum
{
    public enum MMBorderType
    {
        Rectangle,
        Oval,
        Circle,
        CircleRect,
        Diamond,
        Document,
    }
}
