namespace DORVILIO.UTILS.Jwt
{
    /// <summary>
    /// Token签名算法
    /// </summary>
    public enum JwtSigningCredTypes
    {
        /// <summary>
        /// SecurityAlgorithms.RsaSha256
        /// </summary>
        MtX509WithRsaSha256
    }
}
