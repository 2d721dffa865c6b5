/*
 * Compiles a C# formula into an expression tree with Roslyn. Invoke turns argObj into typed
 * parameter declarations and matching values and checks that the formula is one expression.
 * FormulaToSource then wraps it in a static Calc method of DycodeAss.DyCode that returns the
 * lambda () => formula. That source is compiled against References into an in-memory assembly and
 * loaded. Calc is invoked with the values, so the returned tree reaches them through its closure.
 * References, ParamStrings and ParamValues are instance state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.IO;
using Microsoft.CodeAnalysis.Emit;

namespace DORVILIO.UTILS.DynamicCompilation
{
    /// <summary>
    /// 动态计算器：把公式编译为 Expression[Func[T]] 表达式树并返回。
    /// 
    /// 形如：
    /// expression =()=>System.Math.Sqrt(System.Math.Pow((abc-num),2))+System.Math.Sqrt(System.Math.Pow((abc-num2),2));
    /// 
    /// 需要引用本程序集没有的dll 可以通过 AddReferences 方法实现
    /// </summary>
    public class DynamicCalculator
    {
        /// <summary>
        /// Assemblies the generated code is compiled against. Their simple names also become using
        /// directives, and each one needs a file Location because references are read from disk.
        /// </summary>
        public List<Assembly> References;
        public DynamicCalculator()
        {
            //默认引用程序集列表
            var AssemblyObject = typeof(object).Assembly;  //mscorlib.dll
            var ExpressionAssembly = typeof(Expression).Assembly; //System.Linq.Expressions.dll
            var AssemblySystemRuntime = Assembly.Load("System.Runtime");  //System.Runtime
            var AssemblySystem = Assembly.Load("System");
            References = new List<Assembly>() { AssemblyObject, ExpressionAssembly, AssemblySystemRuntime, AssemblySystem };
        }
        /// <summary>
        /// Parallel lists: entry i of ParamStrings declares the Calc parameter that entry i of
        /// ParamValues fills, so both must keep the same length and order.
        /// </summary>
        public List<string> ParamStrings { get; set; }
        public List<object> ParamValues { get; set; }
        /// <summary>
        /// 上一次参数值
        /// </summary>
        public object OriginArgValue { get; set; }

        /// <summary>
        /// 添加一组引用程序集
        /// </summary>
        /// <param name="assemblies"></param>
        /// <returns></returns>
        public DynamicCalculator AddReferences(params Assembly[] assemblies)
        {
            if (assemblies != null)
            {
                foreach (var assembly in assemblies)
                {
                    // Every AddReference overload adds only assemblies not yet listed and returns
                    // this for chaining.
                    if (!References.Contains(assembly))
                    {
                        References.Add(assembly);
                    }
                }
            }
            return this;
        }
        public DynamicCalculator AddReferences(params Type[] types)
        {
            if (types != null)
            {
                foreach (var type in types)
                {
                    if (!References.Contains(type.Assembly))
                    {
                        References.Add(type.Assembly);
                    }
                }
            }
            return this;
        }
        public DynamicCalculator AddReference<T>(T obj)
        {
            // Uses the static type T, not obj's runtime type, and never reads obj. A derived
            // object passed through a base-typed variable adds only the base's assembly.
            if (!References.Contains(typeof(T).Assembly))
            {
                References.Add(typeof(T).Assembly);
            }
            return this;
        }
        public DynamicCalculator AddReferences(params object[] objs)
        {
            if (objs != null)
            {
                foreach (var obj in objs)
                {
                    // Here the runtime type decides, and null entries are skipped.
                    if (obj != null && !References.Contains(obj.GetType().Assembly))
                    {
                        References.Add(obj.GetType().Assembly);
                    }
                }
            }
            return this;
        }
        /// <summary>
        /// 传入公式返回编译后值
        /// </summary>
        /// <typeparam name="T">推导出的计算结果的类型</typeparam>
        /// <param name="formula">动态计算的公式 如： "a+Bbb.GetStr(arg.si)"</param>
        /// <param name="argObj">公式中用的参数 可以为Dictionary,object object键值对 如 argObj.SiLinshi = 3,argObj.Bbb = aaInstance</param>
        /// <returns></returns>
        public Expression<Func<T>> Invoke<T>(string formula, object argObj = null)
        {
            // Recorded even when argObj is null. With a null argObj, ParamStrings and ParamValues
            // are left as they are, so values from an earlier call, or values set directly by the
            // caller, are passed again.
            OriginArgValue = argObj; //记录本次传入的参数值
                                     //检查参数类型生成参数串
            if (argObj != null)
            {
                ParamStrings = new List<string>();
                ParamValues = new List<object>();
                // Only an exact Dictionary<string, object> is read as name-value pairs. Each value
                // must be non-null because its runtime type names the parameter: {"a": 3} declares
                // "System.Int32 a". Any other object, including other dictionary types, is read
                // through its public properties and fields.
                if (argObj is Dictionary<string, object> Params)
                {                                                             //检查是否是字典
                    foreach (var kv in Params)
                    {
                        ParamStrings.Add(CSharpTypeName(kv.Value.GetType()) + " " + kv.Key);
                        ParamValues.Add(kv.Value);
                    }
                }
                else
                {
                    var argType = argObj.GetType();                           //检查类属性
                    foreach (var sVarInfo in argType.GetProperties())
                    {
                        var argValue = sVarInfo.GetValue(argObj);
                        // Members whose value is null are left out, so the formula cannot refer to
                        // them. Properties and fields are declared with their declared type, not
                        // the value's runtime type.
                        if (sVarInfo.CanRead && argValue != null)
                        {
                            ParamStrings.Add(CSharpTypeName(sVarInfo.PropertyType) + " " + sVarInfo.Name);
                            ParamValues.Add(argValue);
                        }
                    }
                    foreach (var sVarInfo in argType.GetFields())              //检查类成员
                    {
                        var argValue = sVarInfo.GetValue(argObj);
                        if (argValue != null)
                        {
                            ParamStrings.Add(CSharpTypeName(sVarInfo.FieldType) + " " + sVarInfo.Name);
                            ParamValues.Add(argValue);
                        }
                    }
                }
            }
            //公式必须是一个完整的表达式
            EnsureSingleExpression(formula);
            //根据公式和引用项即参数字符串生成代码
            var tree = SyntaxFactory.ParseSyntaxTree(FormulaToSource(formula, CSharpTypeName(typeof(T)), References.Select(x => x.GetName().Name).ToList(), ParamStrings));
            // Each call compiles and loads a new assembly named DycodeAss.
            var compilation = CSharpCompilation.Create("DycodeAss.dll").WithOptions(
                            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
                                .AddSyntaxTrees(tree)
                                .AddReferences(References.Select(x => MetadataReference.CreateFromFile(x.Location)));
            Assembly assembly = null;
            using (var stream = new MemoryStream())
            {
                EmitResult result = compilation.Emit(stream);
                if (!result.Success)
                {
                    // Compilation errors, such as a name in the formula that matches no parameter,
                    // surface as a single InvalidOperationException with the messages joined by
                    // CRLF.
                    throw (new InvalidOperationException(string.Join("\r\n", result.Diagnostics.Select(x => x.GetMessage()))));
                }
                assembly = Assembly.Load(stream.GetBuffer());
            }
            //获取类型
            var codeType = assembly.GetType("DycodeAss.DyCode");
            var calcMethod = codeType.GetMethod("Calc");
            try
            {
                Expression<Func<T>> result = null;
                // Values are passed by position, in the order ParamStrings declared them.
                if (ParamValues != null && ParamValues.Count > 0)
                {
                    result = calcMethod.Invoke(null, ParamValues.ToArray()) as System.Linq.Expressions.Expression<Func<T>>;
                }
                else
                {
                    result = calcMethod.Invoke(null, null) as System.Linq.Expressions.Expression<Func<T>>;
                }
                return result;
            }
            catch
            {
                // Any failure while running Calc, including a mismatch in argument count or type,
                // is replaced by this ArgumentException and the inner exception is dropped.
                throw new ArgumentException("不支持对公式：" + formula + " 进行运算");
            }
        }

        private static void EnsureSingleExpression(string formula)
        {
            var text = formula ?? string.Empty;
            // The formula is parsed on its own so that it enters the generated source only as one
            // whole expression. Text with parse errors, or text the parsed expression does not
            // fully cover, such as "1+2; return 3", is rejected before compiling. A null formula
            // is parsed as empty and fails.
            var parsed = SyntaxFactory.ParseExpression(text);
            if (parsed.ContainsDiagnostics || parsed.FullSpan.Length != text.Length)
            {
                var messages = parsed.GetDiagnostics().Select(x => x.GetMessage()).ToList();
                // When only the length check failed there may be no diagnostics, so a generic
                // message is used instead.
                if (messages.Count == 0)
                {
                    messages.Add("不支持对公式：" + formula + " 进行运算");
                }
                throw (new InvalidOperationException(string.Join("\r\n", messages)));
            }
        }

        /// <summary>
        /// The type's name as C# source writes it, such as "System.Collections.Generic.List&lt;System.Int32&gt;",
        /// "Outer.Inner" or "void"; reflection's FullName for these does not compile.
        /// A nested type's own generic arguments follow those of the types that declare it.
        /// </summary>
        internal static string CSharpTypeName(Type type, Type[] arguments = null)
        {
            if (type == typeof(void))
            {
                return "void";
            }
            if (type.IsArray)
            {
                // Rank 2 adds one comma, so int[,] gives "System.Int32[,]". Jagged arrays recurse
                // through the element type, so int[][] gives "System.Int32[][]".
                return CSharpTypeName(type.GetElementType()) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
            }
            arguments = arguments ?? type.GetGenericArguments();
            // A nested type inherits its declaring types' arguments, so the first outerCount
            // belong to them. For Dictionary<string,int>.KeyCollection the arguments are String
            // and Int32 and outerCount is 2, so own is empty. The declaring Dictionary`2 then
            // takes both arguments, giving
            // "System.Collections.Generic.Dictionary<System.String,System.Int32>.KeyCollection".
            var outerCount = type.DeclaringType == null ? 0 : type.DeclaringType.GetGenericArguments().Length;
            var own = arguments.Skip(outerCount).Take(type.GetGenericArguments().Length - outerCount).Select(x => CSharpTypeName(x)).ToList();
            var name = type.Name.Split('`')[0] + (own.Count > 0 ? "<" + string.Join(",", own) + ">" : "");
            var outer = type.DeclaringType == null ? type.Namespace : CSharpTypeName(type.DeclaringType, arguments);
            // A type with no namespace and no declaring type returns its bare name.
            return outer == null ? name : outer + "." + name;
        }

        /// <summary>
        /// 生成表达式
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="typeName"></param>
        /// <param name="usings"></param>
        /// <param name="paramStrings"></param>
        /// <returns></returns>
        private string FormulaToSource(string exp, string typeName, List<string> usings, List<string> paramStrings = null)
        {
            string defineTypeName = @"Expression<Func<" + typeName + ">>";
            string defineCalc = "Calc(";
            string defineParams = (paramStrings == null || paramStrings.Count == 0) ? "" : (string.Join(",", paramStrings) ?? "");
            string calcEnd = defineCalc + defineParams + ")";
            string usingDirectives = string.Join("", usings.Select(x => "using " + x + ";")) + " ";
            // For T int, the parameter "System.Int32 a" and the formula "a*2", the class reads:
            // public class DyCode{public static Expression<Func<System.Int32>> Calc(System.Int32
            // a){Expression<Func<System.Int32>> expression =()=>a*2;return expression;}}.
            string typeItem = "namespace DycodeAss{public class DyCode{public static " + defineTypeName + " " + calcEnd + "{" + defineTypeName + " expression =()=>" + exp + ";return expression;}}}";
            return usingDirectives + typeItem;
        }
    }
}
