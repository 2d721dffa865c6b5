using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORVILIO.UTILS.DynamicCompilation
{
    /// <summary>
    /// 动态方法建模描述
    /// </summary>
    public class DynamicMethod
    {
        public string MethodName { get; set; }
        /// <summary>
        /// 是否是范型方法
        /// </summary>
        public bool IsGeneric => GenericTypeNames.Count > 0;

        /// <summary>
        /// 编译出对应的方法
        /// </summary>
        /// <returns></returns>
        public string Build()
        {
            string genericTypeNames = string.Empty;
            if (IsGeneric)
            {
                genericTypeNames = $"<{string.Join<string>(',', GenericTypeNames)}>";
            }
           // Build is text only: Value is never used and Body is inserted unchanged. SpecificType
           // wins over the Type's C# name, so a parameter with neither set throws. For Name "Add",
           // ReturnType int, GenericTypeNames ["T"] and params (int a),(T b), the header is
           // "public static System.Int32 Add<T>(System.Int32 a,T b)".
           return $@"
             public static {ReturnType.SpecificType ?? DynamicCalculator.CSharpTypeName(ReturnType.Type)} {MethodName}{genericTypeNames}({string.Join<string>(',',Params.Select(e => (e.SpecificType ?? DynamicCalculator.CSharpTypeName(e.Type)) + " " + e.Name))})
             {{
                 {Body}
            }}";
        }
        /// <summary>
        /// 返回类型，无返回值为void
        /// </summary>
        public DynamicReturnType ReturnType { get; set; } = new DynamicReturnType();

        /// <summary>
        /// 泛型类型名称
        /// </summary>
        public List<string> GenericTypeNames { get; set; } = new List<string>();
        /// <summary>
        /// 方法参数
        /// </summary>
        public List<DynamicCodingParams> Params { get; set; } = new List<DynamicCodingParams>();
        /// <summary>
        /// 方法体代码
        /// </summary>
        public StringBuilder Body { get; set; } = new StringBuilder();
    }
    /// <summary>
    /// 动态方法的返回类型
    /// </summary>
    public class DynamicReturnType
    {
        /// <summary>
        /// 如果是void则自定义值为null,type为typeof(void)
        /// </summary>
        public string SpecificType { get; set; }
        public Type Type { get; set; } = typeof(void);
    }

    /// <summary>
    /// 方法的参数
    /// </summary>
    public class DynamicCodingParams
    {
        /// <summary>
        /// 参数参数值
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        public Type Type { get; set; }
        /// <summary>
        /// 自定义类型（引用自己定义的自建类型）
        /// </summary>
        public string SpecificType { get; set; }
    }
}
