using DORVILIO.UTILS.BootTask.AutoStart;
using DORVILIO.UTILS.DynamicCompilation;
using DynamicExpresso;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Example
{
    /// <summary>
    /// Boots a web application with the library's boot tasks, prints what they did and exits
    /// without listening.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AutoServices();
            var app = builder.Build();
            app.UseAutoStart();
        }
    }

    public class Formula
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Runs at ConfigureServices and registers the formula.
    /// </summary>
    public class FormulaService : IAutoService
    {
        public void Start(IServiceCollection services)
        {
            Console.WriteLine("IAutoService: registered the formula Math.Sqrt(x) * 2");
            services.AddSingleton(new Formula { Text = "Math.Sqrt(x) * 2" });
        }
    }

    /// <summary>
    /// Runs after Build, with the registered formula from the container.
    /// </summary>
    public class FormulaStart : IAutoStart
    {
        private readonly Formula _formula;

        public FormulaStart(Formula formula)
        {
            _formula = formula;
        }

        public void Start()
        {
            var value = QuickDynamicCalc.EvalSimply<double>(_formula.Text, new Parameter("x", 16.0));
            Console.WriteLine($"IAutoStart: {_formula.Text} with x = 16 is {value}");
        }
    }
}
