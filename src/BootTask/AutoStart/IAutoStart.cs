namespace DORVILIO.UTILS.BootTask.AutoStart
{
    /// <summary>
    /// 用于程序启动后执行的操作
    /// </summary>
    public interface IAutoStart
    {
        /// <summary>
        /// 启动任务
        /// </summary>
        void Start();
    }
}
