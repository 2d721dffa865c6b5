/*
 * Tests the boot-task discovery over the tests' own namespace. AutoServices runs each IAutoService
 * while services are registered, and UseAutoStart runs each IAutoStart after Build. Every task
 * records itself in the static BootLog lists, and each test compares one whole list, which checks
 * both which tasks ran and their order. Each list is written by one test only, so its exact-list
 * assertion holds only when that test runs once per process.
 */
using DORVILIO.UTILS.BootTask.AutoStart;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    public class BootMarker
    {
        public string Text { get; set; }
    }

    public static class BootLog
    {
        public static readonly List<string> Services = new List<string>();
        public static readonly List<string> Starts = new List<string>();
    }

    // Declared before the service that registers BootMarker, so only BootPriority puts it after.
    public class LaterService : IAutoService
    {
        private readonly BootMarker _marker;

        /// <summary>
        /// BootMarker is registered only by EarlierService, so the expected "later:from earlier"
        /// needs this service to be built after EarlierService's Start has run; if it were built
        /// earlier the entry would read "later:".
        /// </summary>
        public LaterService(BootMarker marker)
        {
            _marker = marker;
        }

        public void Start(IServiceCollection services)
        {
            BootLog.Services.Add("later:" + _marker?.Text);
        }
    }

    // A base with only a protected constructor: AutoServices can build none and passes it by.
    public abstract class AbstractService : IAutoService
    {
        public abstract void Start(IServiceCollection services);
    }

    /// <summary>
    /// Sorting -1 is what puts this service ahead of LaterService, which has no attribute.
    /// </summary>
    [BootPriority(Sorting = -1)]
    public class EarlierService : IAutoService
    {
        public void Start(IServiceCollection services)
        {
            BootLog.Services.Add("earlier");
            services.AddSingleton(new BootMarker { Text = "from earlier" });
        }
    }

    [BootPriority(Priority = BootPriorityOptions.Low)]
    public class LowStart : IAutoStart
    {
        public void Start()
        {
            BootLog.Starts.Add("low");
        }
    }

    public class InjectedStart : IAutoStart
    {
        private readonly string _seen;

        /// <summary>
        /// The expected "default:True,True,registered" shows the provider and the application
        /// builder are both supplied, and the marker is the one registered before Build.
        /// </summary>
        public InjectedStart(IServiceProvider provider, IApplicationBuilder app, BootMarker marker)
        {
            _seen = $"{provider != null},{app != null},{marker?.Text}";
        }

        public void Start()
        {
            BootLog.Starts.Add("default:" + _seen);
        }
    }

    [BootPriority(Priority = BootPriorityOptions.High)]
    public class HighStart : IAutoStart
    {
        public void Start()
        {
            BootLog.Starts.Add("high");
        }
    }

    /// <summary>
    /// The attribute sits on a base class that is not a task, and the expected order shows
    /// InheritedStart takes its Sorting -1 from here.
    /// </summary>
    [BootPriority(Sorting = -1, Priority = BootPriorityOptions.Low)]
    public class EarlyBase
    {
    }

    public class InheritedStart : EarlyBase, IAutoStart
    {
        public void Start()
        {
            BootLog.Starts.Add("inherited");
        }
    }

    public class BootTaskTests
    {
        [Fact]
        public void AutoServicesStartsInOrderAndInjectsEarlierRegistrations()
        {
            var services = new ServiceCollection().AutoServices("DORVILIO.UTILS.Tests");

            Assert.Equal(new[] { "earlier", "later:from earlier" }, BootLog.Services);
            Assert.Contains(services, x => x.ServiceType == typeof(BootMarker));
        }

        [Fact]
        public void UseAutoStartInjectsAndRunsSortingThenPriority()
        {
            var builder = WebApplication.CreateBuilder();
            builder.Services.AddSingleton(new BootMarker { Text = "registered" });
            var app = builder.Build();

            app.UseAutoStart("DORVILIO.UTILS.Tests");

            // Sorting is compared before Priority: InheritedStart comes first with Sorting -1
            // though its Priority is Low, and then come High, the unattributed InjectedStart and
            // Low.
            Assert.Equal(new[] { "inherited", "high", "default:True,True,registered", "low" }, BootLog.Starts);
        }
    }
}
