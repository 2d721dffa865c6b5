/*
 * Wraps the DynamicExpresso interpreter to evaluate formula strings. GetInterpreter hands out a
 * new Interpreter on every read, and GetInterpreterWithReferences registers the given types on one
 * of them. Compute and EvalSimply each build their own interpreter with System.Math referenced, so
 * formulas can call Math.Sqrt and similar. Both then evaluate the formula to T with the supplied
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicExpresso;
using DynamicExpresso.Exceptions;

namespace DORVILIO.UTILS.DynamicCompilation
{
    /// <summary>
    /// 依赖于 https://github.com/davideicardi/DynamicExpresso
    /// </summary>
    public class QuickDynamicCalc
    {
        public static Interpreter GetInterpreter => new Interpreter();

        public static Interpreter GetInterpreterWithReferences(params Type[] types)
        {
            var interpreter = GetInterpreter;
            if (types != null && types.Length > 0)
            {
                foreach (var type in types)
                {
                    // Each referenced type becomes usable by name inside formulas.
                    interpreter = interpreter.Reference(type);
                }
            }
            return interpreter;
        }
        /// <summary>
        /// 给出计算公式和参数，返回计算结果
        /// </summary>
        /// <typeparam name="T">计算结果类型</typeparam>
        /// <param name="formula">计算公式</param>
        /// <param name="keyValues">计算参数【变量名-变量值键值对】</param>
        /// <returns></returns>
        [Obsolete("尽量使用更高性能和更优雅的EvalSimply方法")]
        public static T Compute<T>(string formula,Dictionary<string,object> keyValues)
        {
            var parameters = new List<Parameter>();
            
            Interpreter interpreter = new Interpreter().Reference(typeof(Math));
            if (keyValues != null && keyValues.Count>0)
            {
                Type parameterType = typeof(Object);
                // A null value carries no type, so every null entry is declared with the runtime
                // type of the first non-null value in enumeration order, or with object when all
                // values are null. For {"a": null, "b": 2.5}, a is declared as System.Double.
                var needed = keyValues.FirstOrDefault(e => e.Value != null );
                // A default KeyValuePair has a null key, so this test tells whether any non-null
                // value was found.
                if (needed.Key != null)
                {
                    parameterType = needed.Value.GetType();
                }
                foreach (var kv in keyValues)
                {
                    if (kv.Value == null)
                    {
                        parameters.Add(new Parameter(kv.Key, parameterType, kv.Value));
                    }
                    else
                    {
                        parameters.Add(new Parameter(kv.Key, kv.Value));
                    }
                }
            }
            // With null or empty keyValues the formula is evaluated without parameters.
            return interpreter.Eval<T>(formula, parameters.ToArray());
        }
        /// <summary>
        /// 给出计算公式和参数，返回计算结果
        /// </summary>
        /// <typeparam name="T">计算结果类型</typeparam>
        /// <param name="formula">计算公式</param>
        /// <param name="parameters">公式中用到的参数</param>
        /// <returns></returns>
        public static T EvalSimply<T>(string formula, params Parameter[] parameters)
        {
            // Unlike Compute, parameter types come directly from the caller's Parameter objects.
            Interpreter interpreter = new Interpreter().Reference(typeof(Math));
            return interpreter.Eval<T>(formula, parameters);
        }
    }
}
