/*
 * Contract for a startup task that is handed the dependency-injection IServiceCollection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace DORVILIO.UTILS.BootTask.AutoStart
{
    /// <summary>
    /// 应用程序启动前后执行指定任务
    /// </summary>
    public interface IAutoService
    {
        void Start(IServiceCollection services);
    }
}
