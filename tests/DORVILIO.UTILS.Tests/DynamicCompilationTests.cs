/*
 * Tests the dynamic-compilation helpers. DynamicCalculator.Invoke<T> turns formula text and named
 * values, taken from a dictionary or from an object's members, into an expression whose compiled
 * delegate takes no arguments and gives the result. AddReferences returns the calculator with more
 * types usable in formulas. QuickDynamicCalc evaluates through DynamicExpresso, and
 * DynamicMethod.Build writes C# source for one static method.
 */
using DORVILIO.UTILS.DynamicCompilation;
using DynamicExpresso;
using System;
using System.Collections.Generic;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    public static class Bonus
    {
        /// <summary>
        /// Formulas call this by its short name once typeof(Bonus) is added: 1.5 gives 3.0 and 2.0
        /// gives 4.0.
        /// </summary>
        public static double Of(double value)
        {
            return value * 2;
        }
    }

    /// <summary>
    /// Mixes properties with the field C, a generic list and a nested type, so the tests show that
    /// each kind can be named in a formula.
    /// </summary>
    public class FormulaArgs
    {
        public int A { get; set; }
        public string B { get; set; }
        public int C = 3;
        public List<int> D { get; set; }
        public Part E { get; set; }

        public class Part
        {
            public int Value { get; set; }
        }
    }

    public class DynamicCompilationTests
    {
        [Fact]
        public void CalculatorCompilesFormulaWithDictionaryArguments()
        {
            // The values are bound at Invoke, so the compiled delegate is called with no
            // arguments: Sqrt(20 - 4) = 4.
            var expression = new DynamicCalculator().Invoke<double>("System.Math.Sqrt(abc-num)",
                new Dictionary<string, object> { { "abc", 20.0 }, { "num", 4.0 } });

            Assert.Equal(4.0, expression.Compile()());
        }

        [Fact]
        public void CalculatorTakesPropertiesAndFieldsOfAnObject()
        {
            // A is 2 and the field C keeps its initial 3, so the result is 2 * 3 = 6.
            var expression = new DynamicCalculator().Invoke<int>("A*C", new FormulaArgs { A = 2 });

            Assert.Equal(6, expression.Compile()());
        }

        [Fact]
        public void CalculatorTakesMembersOfGenericAndNestedTypes()
        {
            var calculator = new DynamicCalculator().AddReferences(typeof(FormulaArgs));

            var args = new FormulaArgs { D = new List<int> { 1, 2 }, E = new FormulaArgs.Part { Value = 4 } };

            // D.Count is 2 and E.Value is 4, giving 6. The second call shows that a formula may
            // return a member object itself.
            Assert.Equal(6, calculator.Invoke<int>("D.Count+E.Value", args).Compile()());
            Assert.Equal(new List<int> { 1, 2 }, calculator.Invoke<List<int>>("D", args).Compile()());
        }

        [Fact]
        public void CalculatorLeavesOutNullMembersAndReportsCompilerMessages()
        {
            // B is left null, and the test expects the InvalidOperationException message to quote
            // 'B'.
            var error = Assert.Throws<InvalidOperationException>(() => new DynamicCalculator().Invoke<string>("B", new FormulaArgs { A = 2 }));

            Assert.Contains("'B'", error.Message);
        }

        [Fact]
        public void CalculatorUsesAddedReferences()
        {
            var calculator = new DynamicCalculator().AddReferences(typeof(Bonus));

            var expression = calculator.Invoke<double>("Bonus.Of(x)", new Dictionary<string, object> { { "x", 1.5 } });

            Assert.Equal(3.0, expression.Compile()());
        }

        [Fact]
        public void CalculatorRefusesTextThatIsNotOneExpression()
        {
            // Without the check this text would compile, closing the lambda and adding a statement.
            Assert.Throws<InvalidOperationException>(() => new DynamicCalculator().Invoke<int>("a+b;System.GC.Collect()",
                new Dictionary<string, object> { { "a", 1 }, { "b", 2 } }));
        }

        [Fact]
        public void ComputeTypesNullValuesFromTheOthers()
        {
#pragma warning disable CS0618
            var value = QuickDynamicCalc.Compute<double>("Math.Pow(a, 2) + b",
                new Dictionary<string, object> { { "a", 3.0 }, { "b", null } });
#pragma warning restore CS0618

            Assert.Equal(9.0, value);
        }

        [Fact]
        public void EvalSimplyAndReferencedInterpreterEvaluate()
        {
            Assert.Equal(5.0, QuickDynamicCalc.EvalSimply<double>("Math.Max(x, 5.0)", new Parameter("x", 2.0)));
            Assert.Equal(4.0, QuickDynamicCalc.GetInterpreterWithReferences(typeof(Bonus)).Eval<double>("Bonus.Of(2.0)"));
        }

        [Fact]
        public void MethodBuildWritesGenericHeader()
        {
            var method = new DynamicMethod
            {
                MethodName = "Add",
                ReturnType = new DynamicReturnType { Type = typeof(int) },
                GenericTypeNames = new List<string> { "T" },
                Params = new List<DynamicCodingParams>
                {
                    new DynamicCodingParams { Name = "a", Type = typeof(int) },
                    new DynamicCodingParams { Name = "b", SpecificType = "T" }
                }
            };
            method.Body.Append("return a;");

            var source = method.Build();

            // The int types are written with their full names, the text "T" is written unchanged,
            // and the parameters are joined by a comma with no space.
            Assert.Contains("public static System.Int32 Add<T>(System.Int32 a,T b)", source);
            Assert.Contains("return a;", source);
        }

        [Fact]
        public void MethodBuildWritesVoidAndGenericParameterTypesAsCSharp()
        {
            var method = new DynamicMethod
            {
                MethodName = "Log",
                Params = new List<DynamicCodingParams> { new DynamicCodingParams { Name = "items", Type = typeof(List<int>) } }
            };

            // Leaving ReturnType unset gives void, and List<int> is written in C# form with full
            // names rather than as its reflection name.
            Assert.Contains("public static void Log(System.Collections.Generic.List<System.Int32> items)", method.Build());
        }
    }
}
