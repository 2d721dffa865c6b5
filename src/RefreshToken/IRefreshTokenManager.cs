namespace DORVILIO.UTILS.RefreshToken
{
    /// <summary>
    /// ExpiredTimeSpan has a setter, so the lifetime can change between GenerateRefreshToken calls.
    /// </summary>
    public interface IRefreshTokenManager
    {
        /// <summary>
        /// refresh token过期时间
        /// </summary>
        System.TimeSpan ExpiredTimeSpan { get; set; }

        /// <summary>
        /// 获取 RefreshToken
        /// </summary>
        /// <returns></returns>
        RefreshTokenResult GenerateRefreshToken();
    }
}
