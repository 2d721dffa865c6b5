/*
 * Sends HTML mail over SMTP, using the sender and credentials from MailOptions. Each method opens
 * its own SmtpClient with explicit credentials and drops recipient addresses that fail a single
 * pattern. It skips sending when no recipient is left. SendMail sends one message. BatchSendMail
 * reuses one client and one MailMessage for a list, resetting recipients, subject and body for
 * each item and sending them one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DORVILIO.UTILS.Mail
{
    public class MailManager : IMailManager
    {
        private MailOptions _options;
        /// <summary>
        /// The addresses that both send methods accept; others are left out of the recipients.
        /// </summary>
        private static readonly Regex _mailPattern = new Regex(@"^[a-zA-Z0-9_+-]+(\.[a-zA-Z0-9_+-]+)*@[a-zA-Z0-9_-]+(\.[a-zA-Z0-9_-]+)+$");

        public MailManager(MailOptions mailOptions)
        {
            // Rejecting null here means every later read of _options can assume a value.
            if (mailOptions == null)
            {
                throw new ArgumentNullException("mailOptions");
            }

            this._options = mailOptions;
        }

        public MailOptions MailOptions { get { return _options; } }

        /// <summary>
        /// The returned task completes once the mail is sent, and faults with the innermost
        /// exception when sending fails.
        /// </summary>
        public async Task SendMail(MailParameter mailParameter)
        {
            try
            {
                using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(_options.SmtpServer, _options.SmtpPort))
                {
                    // Default credentials are turned off so the configured SmtpName and
                    // SmtpPassword are used instead of the process identity.
                    client.UseDefaultCredentials = false;

                    client.Credentials = new System.Net.NetworkCredential(_options.SmtpName, _options.SmtpPassword);

                    using (System.Net.Mail.MailMessage mailMessage = new System.Net.Mail.MailMessage())
                    {
                        mailMessage.IsBodyHtml = true;

                        mailMessage.From = new System.Net.Mail.MailAddress(_options.FromMail, _options.FromName);

                        // A null ToMails throws here. Addresses that fail the pattern are dropped
                        // without any error.
                        foreach (var email in mailParameter.ToMails)
                        {
                            if (_mailPattern.IsMatch(email))
                            {
                                mailMessage.To.Add(email);
                            }
                        }

                        mailMessage.Subject = mailParameter.Subject;

                        mailMessage.Body = mailParameter.Body;

                        // When every address has been filtered out, the task completes without
                        // sending anything and without raising an error.
                        if (mailMessage.To.Any())
                        {
                            await client.SendMailAsync(mailMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionExtension.GetInnnerException(ex);
            }
        }

        /// <summary>
        /// Items are sent strictly in order. If one send fails, later items are not attempted,
        /// while earlier ones have already gone out.
        /// </summary>
        public async Task BatchSendMail(List<MailParameter> mailParameters)
        {
            try
            {
                using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(_options.SmtpServer, _options.SmtpPort))
                {
                    client.UseDefaultCredentials = false;

                    client.Credentials = new System.Net.NetworkCredential(_options.SmtpName, _options.SmtpPassword);

                    using (System.Net.Mail.MailMessage mailMessage = new System.Net.Mail.MailMessage())
                    {
                        mailMessage.IsBodyHtml = true;

                        mailMessage.From = new System.Net.Mail.MailAddress(_options.FromMail, _options.FromName);

                        foreach (var mailParameter in mailParameters)
                        {
                            // The message object is reused across items, so without this Clear the
                            // recipients of earlier items would also receive later mails.
                            mailMessage.To.Clear();

                            foreach (var email in mailParameter.ToMails)
                            {
                                if (_mailPattern.IsMatch(email))
                                {
                                    mailMessage.To.Add(email);
                                }
                            }

                            mailMessage.Subject = mailParameter.Subject;

                            mailMessage.Body = mailParameter.Body;

                            // An item with no valid recipient is skipped and the loop moves on to
                            // the next one.
                            if (mailMessage.To.Any())
                            {
                                await client.SendMailAsync(mailMessage);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionExtension.GetInnnerException(ex);
            }
        }
    }

    public class MailOptions
    {
        public string SmtpServer { get; set; }

        public int SmtpPort { get; set; }

        public string SmtpName { get; set; }

        public string SmtpPassword { get; set; }

        public string FromMail { get; set; }

        public string FromName { get; set; }
    }

    public class MailParameter
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> ToMails { get; set; } = new List<string>();
    }
}
