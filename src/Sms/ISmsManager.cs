namespace DORVILIO.UTILS.Sms
{
    /// <summary>
    /// Both send methods are synchronous. Their notes say one phone number per call, with daily,
    /// hourly, per-minute and per-second limits by tier, so bulk sends must loop over numbers and
    /// space the calls out.
    /// </summary>
    public interface ISmsManager
    {
        /// <summary>
        /// 配置
        /// </summary>
        SmsOptions SmsOptions { get; }

        /// <summary>
        /// 国内短信
        /// 
        /// 天
        ///普通信用级：50次/天&#xA;
        ///专业级/行业级：200次/天
        /// 小时
        ///普通信用级：10次/小时&#xA;
        ///专业级/行业级：20次/小时
        /// 分钟
        ///普通信用级：3次/分钟&#xA;
        ///专业级/行业级：5次/分钟
        /// 秒
        ///普通信用级：1次/秒&#xA;
        ///专业级/行业级：3次/秒   限制一次只能发送一个号码
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        SmsResult SendSms(SmsConfig config);

        /// <summary>
        /// 国内短信
        /// 
        /// 天
        ///普通信用级：50次/天&#xA;
        ///专业级/行业级：200次/天
        /// 小时
        ///普通信用级：10次/小时&#xA;
        ///专业级/行业级：20次/小时
        /// 分钟
        ///普通信用级：3次/分钟&#xA;
        ///专业级/行业级：5次/分钟
        /// 秒
        ///普通信用级：1次/秒&#xA;
        ///专业级/行业级：3次/秒   限制一次只能发送一个号码
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        SmsResult SendVariableSms(VariableSmsConfig config);
    }
}
