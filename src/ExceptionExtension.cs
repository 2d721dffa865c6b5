/*
 * Follows the InnerException chain recursively and returns its deepest exception, or the given
 * exception when it has no inner one.
 */
using System;

namespace DORVILIO.UTILS
{
    public static class ExceptionExtension
    {
        public static Exception GetInnnerException(this Exception ex)
        {
            if (ex.InnerException == null)
            {
                return ex;
            }
            else
            {
                return ex.InnerException.GetInnnerException();
            }
        }
    }
}
