/*
 * Discovers startup hooks by reflection, puts them in order and runs them. UseAutoStart collects
 * every type implementing IAutoStart from the entry assembly and from each named assembly. It
 * sorts them with SortBootPriority, builds each through its widest public constructor with
 * arguments drawn from the application's services, then calls its parameterless Start.
 * AutoServices does the same for IAutoService while services are still being registered: it
 * resolves constructor arguments from providers built out of the current registrations and passes
 * the IServiceCollection to Start. Both return their argument for chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace DORVILIO.UTILS.BootTask.AutoStart
{
    public static class AutoStartExtensions
    {
        /// <summary>
        /// 让应用程序启动时批量启动 IAutoStart 引擎
        /// </summary>
        /// <param name="app"></param>
        /// <param name="assemblyNames"></param>
        /// <returns></returns>
        public static IApplicationBuilder UseAutoStart(this IApplicationBuilder app, params string[] assemblyNames)
        {
            var autoStarts = new List<Type>();
            //1 获取启动程序集
            var entryAssembly = Assembly.GetEntryAssembly();
            // GetInterfaces includes interfaces inherited from base types, so subclasses of an
            // implementer are collected as well.
            autoStarts.AddRange(entryAssembly.GetTypes().Where(x => x.GetInterfaces().Contains(typeof(IAutoStart))));
            //从参数中加载程序集
            if (assemblyNames.Any())
            {
                foreach (var assemblyName in assemblyNames)
                {
                    // The entry assembly was scanned above, and skipping its name keeps its types
                    // from being started twice. Other names are not deduplicated, so a name passed
                    // twice yields two instances of each of its types.
                    if (assemblyName != entryAssembly.GetName().Name)
                    {
                        // Assembly.Load throws if the name cannot be resolved, and collection
                        // finishes before any Start runs, so in that case no hook is started.
                        var targetAssembly = Assembly.Load(assemblyName);
                        autoStarts.AddRange(targetAssembly.GetTypes().Where(x => x.GetInterfaces().Contains(typeof(IAutoStart))));
                    }
                }
            }
            if (autoStarts.Any())
            {
                // List.Sort is not stable, so types with equal Sorting and Priority may run in
                // either order relative to each other.
                autoStarts.Sort(new SortBootPriority());
                //2 获得实现了IAutoStart引擎的所有类型
                foreach (var type in autoStarts)
                {
                    //3 得到构造函数
                    var constructors = type.GetConstructors();
                    // Interfaces and types without a public constructor are passed over without
                    // error. The others are created and started one after another on the calling
                    // thread, in sorted order.
                    if (constructors.Any())
                    {
                        //4 得到参数信息
                        var parameterInfos = constructors.OrderByDescending(x => x.GetParameters().Length).First().GetParameters();
                        // The constructor with the most parameters is used, and among equal counts
                        // the first in reflection's order wins. Each argument is matched on its
                        // exact type: IServiceProvider gets the root ApplicationServices,
                        // IApplicationBuilder gets app, and anything else is asked of the
                        // container. An unregistered type comes back as null and is passed to the
                        // constructor as null.
                        var autoStartObj = Activator.CreateInstance(type, parameterInfos.Select(arg =>
                        {
                            if (arg.ParameterType == typeof(IServiceProvider))
                            {
                                return app.ApplicationServices;
                            }
                            else if (arg.ParameterType == typeof(IApplicationBuilder))
                            {
                                return app;
                            }
                            else
                            {
                                //5 从容器中获取参数对象的实例
                                return app.ApplicationServices.GetService(arg.ParameterType);
                            }
                        }).ToArray());
                        //调用实现了IAutoStart引擎的Start方法
                        //单次调用方法
                        type.GetInterfaceMap(typeof(IAutoStart)).InterfaceMethods.First(x => x.Name == "Start").Invoke(autoStartObj, null);
                    }
                }
            }
            return app;
        }
        /// <summary>
        /// 在Startup.ConfigureServices 时自动注入辅助服务组件继承自IAutoService的类型会在此添加
        /// </summary>
        public static IServiceCollection AutoServices(this IServiceCollection services, params string[] assemblyNames)
        {
            var autoServices = new List<Type>();
            //1 获取启动程序集
            var entryAssembly = Assembly.GetEntryAssembly();
            autoServices.AddRange(entryAssembly.GetTypes().Where(x => x.GetInterfaces().Contains(typeof(IAutoService))));
            //从参数中加载程序集
            if (assemblyNames.Any())
            {
                foreach (var assemblyName in assemblyNames)
                {
                    if (assemblyName != entryAssembly.GetName().Name)
                    {
                        var targetAssembly = Assembly.Load(assemblyName);
                        autoServices.AddRange(targetAssembly.GetTypes().Where(x => x.GetInterfaces().Contains(typeof(IAutoService))));
                    }
                }
            }
           
            if (autoServices.Any())
            {
                // Order matters here because Start receives the live collection, so registrations
                // made by an earlier type are already present when a later type's constructor
                // arguments are resolved.
                autoServices.Sort(new SortBootPriority());
                //2 获得实现了IAutoService的所有类型
                foreach (var type in autoServices)
                {
                    //3 得到构造函数
                    var constructors = type.GetConstructors();
                    // Types without a public constructor, such as abstract bases, are skipped, as
                    // in UseAutoStart.
                    if (!constructors.Any())
                    {
                        continue;
                    }
                    var parameterInfos = constructors.OrderByDescending(x => x.GetParameters().Length).First().GetParameters();
                    // A new provider is built from the collection as it stands for each parameter,
                    // so arguments see every registration made so far, including those added by
                    // earlier Start calls. A parameter with no registration receives null.
                    var autoStartObj = Activator.CreateInstance(type, parameterInfos.Select(arg => services.BuildServiceProvider().GetService(arg.ParameterType)).ToArray());
                    // The collection is passed as the one argument of Start.
                    type.GetInterfaceMap(typeof(IAutoService)).InterfaceMethods.First(x => x.Name == "Start").Invoke(autoStartObj, new[] { services });
                }
            }
            return services;
        }
    }
}
