// Stand-in for the Tencent Cloud COS SDK: it holds only what this project calls.
using System;

namespace COSXML.CosException
{
    /// <summary>
    /// A request that failed on the client's side, before it reached the service.
    /// </summary>
    public class CosClientException : Exception
    {
        public CosClientException(int errorCode, string message) : base(message)
        {
            this.errorCode = errorCode;
        }

        public int errorCode;
    }

    /// <summary>
    /// A request that the service refused, with its HTTP status code.
    /// </summary>
    public class CosServerException : Exception
    {
        public CosServerException(int statusCode, string message) : base(message)
        {
            this.statusCode = statusCode;
        }

        public int statusCode;
    }
}
