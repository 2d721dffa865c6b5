/*
 * Tests the mail, Redis and browser managers against programs on local ports, which are read from
 * environment variables. Each mail test puts a fresh GUID in its subject and then scans the whole
 * Maildir for that marker, so messages left by earlier tests or runs are ignored. FreePort gives
 * an unused port: the failure test sends to it so that the connection is refused, and the browser
 * test uses it for a browser it launches. The browser test calls GetBrowserAsync twice on one port
 * and expects both calls to return the same browser.
 */
using DORVILIO.UTILS.Mail;
using DORVILIO.UTILS.Puppeteer;
using DORVILIO.UTILS.Redis;
using PuppeteerSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    /// <summary>
    /// Jobs on the programs that test.sh starts on 127.0.0.1: an SMTP server writing to the
    /// Maildir TEST_MAILDIR, Redis, and Debian's Chromium.
    /// </summary>
    public class OutsideProgramTests
    {
        private static int Port(string name)
        {
            // int.Parse throws if the variable is unset (null) or not a number, so a missing port
            // fails the test at once rather than connecting somewhere unexpected.
            return int.Parse(Environment.GetEnvironmentVariable(name));
        }

        private static MailManager Mailer()
        {
            // Every call builds a new MailManager, so no connection or state carries between
            // tests.
            return new MailManager(new MailOptions
            {
                SmtpServer = "127.0.0.1",
                SmtpPort = Port("TEST_SMTP_PORT"),
                SmtpName = "user",
                SmtpPassword = "pass",
                FromMail = "sender@example.com",
                FromName = "Sender"
            });
        }

        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on.
        /// </summary>
        private static int FreePort()
        {
            // Port 0 lets the OS choose an unused port; Stop frees it again, but another process
            // could still take it before the caller uses it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The delivered messages whose text holds the marker. The server writes each message to
        /// the Maildir before it accepts it, so an awaited send has delivered it.
        /// </summary>
        private static List<string> Delivered(string marker)
        {
            // A Maildir's "new" subfolder holds delivered, unread messages, one file each; every
            // file is read on each call, then filtered by the marker.
            var newDir = Path.Combine(Environment.GetEnvironmentVariable("TEST_MAILDIR"), "new");
            return Directory.GetFiles(newDir).Select(File.ReadAllText).Where(x => x.Contains(marker)).ToList();
        }

        private static string ToHeader(string message)
        {
            // First throws if no line starts with "To:"; splitting on '\n' leaves any trailing
            // '\r' on the line, which is why callers Trim the result.
            return message.Split('\n').First(x => x.StartsWith("To:"));
        }

        [Fact]
        public async Task SendMailDeliversToValidAddressesOnly()
        {
            var subject = "one " + Guid.NewGuid();

            await Mailer().SendMail(new MailParameter
            {
                Subject = subject,
                Body = "<b>hello</b>",
                ToMails = new List<string> { "ann@example.com", "first.last+tag@example.com", "bad@host" }
            });

            // Assert.Single shows that the two well-formed addresses go in one message, and the To
            // header shows that "bad@host" was dropped rather than failing the send.
            var message = Assert.Single(Delivered(subject));
            Assert.Equal("To: ann@example.com, first.last+tag@example.com", ToHeader(message).Trim());
            Assert.Contains("text/html", message);
            Assert.Contains("<b>hello</b>", message);
        }

        [Fact]
        public async Task BatchSendMailDeliversEachWithItsOwnRecipients()
        {
            var marker = Guid.NewGuid().ToString();

            // Two parameters must give two messages, and the second message's To header must hold
            // only its own address, not the first message's two.
            await Mailer().BatchSendMail(new List<MailParameter>
            {
                new MailParameter { Subject = "first " + marker, Body = "1", ToMails = new List<string> { "ann@example.com", "bob@example.com" } },
                new MailParameter { Subject = "second " + marker, Body = "2", ToMails = new List<string> { "cid.d@example.com" } }
            });

            var messages = Delivered(marker);
            Assert.Equal(2, messages.Count);
            Assert.Equal("To: cid.d@example.com", ToHeader(messages.Single(x => x.Contains("second " + marker))).Trim());
        }

        [Fact]
        public async Task SendFailureReachesTheCaller()
        {
            // FreePort leaves nothing listening, so the connection is refused and a
            // SocketException must reach the caller from both the single and the batch method.
            var mailer = new MailManager(new MailOptions { SmtpServer = "127.0.0.1", SmtpPort = FreePort(), FromMail = "sender@example.com" });
            var mail = new MailParameter { Subject = "none", Body = "0", ToMails = new List<string> { "ann@example.com" } };

            await Assert.ThrowsAsync<SocketException>(() => mailer.SendMail(mail));
            await Assert.ThrowsAsync<SocketException>(() => mailer.BatchSendMail(new List<MailParameter> { mail }));
        }

        [Fact]
        public void RedisKeysTakeTheConfiguredOrGivenPrefix()
        {
            var manager = new RedisManager(new RedisOptions { ConnectionString = "127.0.0.1:" + Port("TEST_REDIS_PORT"), DbIndex = 1, KeyPre = "app:" });

            // KeyWithPrefix("user") with KeyPre "app:" gives "app:user", and Database must point
            // at DbIndex 1 for the read below to find it.
            manager.Database.StringSet(manager.KeyWithPrefix("user"), "ann");

            // Reading through GetDatabase(1) directly, rather than through the manager, checks
            // both the prefix and the database index.
            Assert.Equal("ann", (string)manager.ConnectionMultiplexer.GetDatabase(1).StringGet("app:user"));
            // A given prefix replaces the configured one: "other:" with "user" gives "other:user",
            // not "app:other:user".
            Assert.Equal("other:user", (string)manager.KeyWithPrefix("user", "other:"));
        }

        [Fact]
        public async Task BrowserIsLaunchedThenReusedOnItsPort()
        {
            var port = FreePort().ToString();
            var manager = new PuppeteerSharpManager();

            var launched = await manager.GetBrowserAsync(launchArgs: LaunchArgs.NoSandbox, port: port);
            try
            {
                // The second call on the same port must attach to the running browser, not start a
                // new one; the endpoint check below proves it.
                var attached = await manager.GetBrowserAsync(launchArgs: LaunchArgs.NoSandbox, port: port);
                var page = await attached.NewPageAsync();
                // The script writes 6 * 7 into the body, so "42" shows that pages run JavaScript
                // in the attached browser.
                await page.SetContentAsync("<script>document.write(6 * 7)</script>");

                Assert.Equal(launched.WebSocketEndpoint, attached.WebSocketEndpoint);
                Assert.Equal("42", await page.EvaluateExpressionAsync<string>("document.body.textContent"));
                // Disconnect drops only the second handle; the finally block closes the launched
                // browser even when an assertion fails.
                attached.Disconnect();
            }
            finally
            {
                await launched.CloseAsync();
            }
        }

        [Fact]
        public async Task CheckFindsTheBrowserBuildOnDisk()
        {
            // If no browser build sits where BrowserFetcher expects the default Chrome build, a
            // symbolic link to /usr/bin/chromium is placed there for the check to find.
            var path = new BrowserFetcher().GetExecutablePath(PuppeteerSharp.BrowserData.Chrome.DefaultBuildId);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.CreateSymbolicLink(path, "/usr/bin/chromium");
            }

            Assert.True(await new PuppeteerSharpManager().CheckAndDownloadAsync());
        }
    }
}
