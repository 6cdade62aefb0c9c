/*
 * Modification priority levels ordered None, Low, Medium and High, rising from zero.
 */
namespace Business.Enum
{
    /// <summary>
    /// 修改优先级
    /// </summary>
    public enum ModifyPriority
    {
        None = 0,
        Low,
        Medium,
        High,
    }
}
