/*
 * Single-bit LaTeX association values: Fraction is 0x1, PartFraction 0x2 and DirectMatch 0x80,
 * with None as zero.
 */
namespace Business.JsonData
{
    public enum AssociateLatexType
    {
        None = 0,
        Fraction = 0x1,
        PartFraction = 0x00000002,

        DirectMatch = 0x00000080
    }
}
