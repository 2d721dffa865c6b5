namespace DORVILIO.UTILS.BootTask.AutoStart
{
    /// <summary>
    /// 优先级
    /// </summary>
    public enum BootPriorityOptions
    {
        /// <summary>
        /// 高优先级
        /// </summary>
        High = 0,
        /// <summary>
        /// 默认
        /// </summary>
        Default = 1,
        /// <summary>
        /// 低优先级
        /// </summary>
        Low = 2
    }
}
