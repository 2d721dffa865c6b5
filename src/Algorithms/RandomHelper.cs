/*
 * Yields a lazily evaluated sequence of random decimal digits, one for each requested position.
 */
using System;
using System.Collections.Generic;

namespace DORVILIO.UTILS.Algorithms
{
    /// <summary>
    /// 随机值助手
    /// </summary>
    public static class RandomHelper
    {
        /// <summary>
        /// 获取随机数
        /// </summary>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static IEnumerable<int> GetRandomNumbers(int length)
        {
            var allNumbers = new int[10] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            // A length of zero or less yields an empty sequence.
            for (var i = 0; i < length; i++)
            {
                Random ran = new Random();
                // The upper bound of Next is exclusive, so the index runs from 0 to 9 and every
                // digit can be picked.
                var anyNumber = allNumbers[ran.Next(0, allNumbers.Length)];
                yield return anyNumber;
            }
        }
    }
}
