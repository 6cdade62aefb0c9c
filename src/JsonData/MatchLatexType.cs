/*
 * LaTeX match categories numbered in sequence from None (0) to NormalLetters (0xC); the values are
 * consecutive rather than single bits, so combining them with OR yields another member, e.g. Greek
 * 0x1 | Trigon 0x2 = SuperScript 0x3.
 */
namespace Business.JsonData
{
    public enum MatchLatexType
    {
        None = 0,

        Greek = 0x1,
        /// <summary>
        /// 三角
        /// </summary>
        Trigon = 0x00000002,
        SuperScript = 0x00000003,
        SubScript = 0x00000004,
        Permutation = 0x00000005,
        Degree = 0x00000006,
        Log = 0x00000007,
        BoxType = 0x00000008,
        Limitation = 0x00000009,
        Vector = 0x0000000A,

        /// <summary>
        /// 正常过程
        /// </summary>
        NormalProcess = 0x0000000B,

        /// <summary>
        /// 普通字母
        /// </summary>
        NormalLetters = 0x0000000C,
    }
}
