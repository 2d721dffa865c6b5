using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORVILIO.UTILS.Mail
{
    /// <summary>
    /// Mail contract. BatchSendMail takes a list and SendMail a single parameter, and both return a
    /// Task to await.
    /// </summary>
    public interface IMailManager
    {
        /// <summary>
        /// 批量发送邮件 统一发送
        /// </summary>
        /// <param name="mailParameters"></param>
        Task BatchSendMail(List<MailParameter> mailParameters);

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="mailParameter">参数</param>
        Task SendMail(MailParameter mailParameter);

        /// <summary>
        /// 配置
        /// </summary>
        MailOptions MailOptions { get; }
    }
}
