/*
 * Orders startup types. A class may carry BootPriority, and SortBootPriority compares two types by
 * Sorting and then by the integer value of Priority, both ascending, so lower values come first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DORVILIO.UTILS.BootTask.AutoStart
{
    /// <summary>
    /// 设置启动项的优先级
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class BootPriority : Attribute
    {
        public int Sorting { get; set; }

        public BootPriorityOptions Priority { get; set; } = BootPriorityOptions.Default;
    }
    /// <summary>
    /// 如果有权重则先按照权重排序，没有权重再按照优先级排序
    /// </summary>
    public class SortBootPriority : IComparer<Type>
    {
        public int Compare(Type xType, Type yType)
        {
            BootPriority xAttr =new BootPriority();
            BootPriority yAttr =new BootPriority();
            if (xType != null)
            {
                // GetCustomAttribute also searches base classes, so a subclass without its own
                // attribute uses its base's values. A null type or an unmarked type compares as
                // Sorting 0 with Priority Default.
                xAttr = xType.GetCustomAttribute<BootPriority>() ?? new BootPriority();
            }
            if (yType != null)
            {
                yAttr = yType.GetCustomAttribute<BootPriority>() ?? new BootPriority();
            }
            // For example, Sorting -1 runs before unmarked types and 5 runs after them.
            if (xAttr.Sorting != yAttr.Sorting)
            {
                //默认权重是0
                return xAttr.Sorting - yAttr.Sorting;
            }
            else
            {
                return (int)xAttr.Priority - (int)yAttr.Priority; 
            }
        }
    }
}
