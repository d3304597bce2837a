/*
 * Checks the alert mail that follows a failed read of publish times. A loopback SMTP listener
 * records the recipients, the AUTH password and the message text, while the publish-time table is
 * renamed away so that the read fails. The first call goes through the running service with its
 * own settings. The second runs ConfigController.SetLastUpdateTime in a fresh AppDomain whose
 * config file lists addresses. The table is renamed back in finally, so later tests in the
 * collection still see it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace Cyvivia.ConfigService.Tests
{
    [Collection("service")]
    public class AlertTests
    {
        private readonly ServiceFixture service;

        public AlertTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void FailedRead_MailsEachAddressOfReportListOnceAndNothingWhenItIsEmpty()
        {
            using (SmtpListener smtp = new SmtpListener(int.Parse(ConfigurationManager.AppSettings["SupportMailPort"])))
            {
                ServiceFixture.Sqlite("alter table tb_bel_application_config_publish_lastUpdateTime rename to moved;");
                try
                {
                    service.Post("Config/SetLastUpdateTime");
                    // The running service is expected to send nothing here; the exact list checked
                    // at the end would also catch a late mail from this call.
                    Assert.Empty(smtp.Recipients);

                    // The list holds an empty entry and a repeated address, so the final check
                    // proves that blanks are skipped and each address is mailed once, in order of
                    // first appearance.
                    string config = ConfigWithReportList("ops@example.com;;dev@example.com;ops@example.com");
                    AppDomain reporting = AppDomain.CreateDomain("reporting", null, new AppDomainSetup() { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                    reporting.DoCallBack(SetLastUpdateTime);
                    AppDomain.Unload(reporting);
                    File.Delete(config);
                }
                finally
                {
                    ServiceFixture.Sqlite("alter table moved rename to tb_bel_application_config_publish_lastUpdateTime;");
                }

                // RCPT TO lines are stored with their angle brackets, hence the bracketed
                // addresses.
                Assert.Equal(new[] { "<ops@example.com>", "<dev@example.com>" }, smtp.Recipients);
                Assert.Equal("mail-secret", smtp.Password);
                // The listener joins lines with \n, so the first blank line splits the headers
                // from the body, which the test expects to be base64-encoded UTF-8.
                string body = Encoding.UTF8.GetString(Convert.FromBase64String(smtp.Messages[0].Split(new[] { "\n\n" }, 2, StringSplitOptions.None)[1]));
                Assert.Contains("ApplictionID:0<br/><br/>ConnectionString:Data Source=configservice-tests.db", body);
                Assert.Contains("no such table: tb_bel_application_config_publish_lastUpdateTime", body);
                Assert.DoesNotContain("db-secret", body);
            }
        }

        private static void SetLastUpdateTime()
        {
            new ConfigController().SetLastUpdateTime();
        }

        /// <summary>
        /// A copy of this project's config file with ReportList set: a running process doesn't reread its own.
        /// </summary>
        private static string ConfigWithReportList(string addresses)
        {
            string path = Path.GetTempFileName();
            XDocument config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // Single throws unless the config holds exactly one add element keyed ReportList, so
            // that setting must already exist in the test config.
            config.Descendants("add").Single(e => (string)e.Attribute("key") == "ReportList").SetAttributeValue("value", addresses);
            config.Save(path);
            return path;
        }

        /// <summary>
        /// Takes mail on 127.0.0.1, with AUTH LOGIN, and keeps what it was given.
        /// </summary>
        private class SmtpListener : IDisposable
        {
            private readonly TcpListener listener;
            public readonly List<string> Recipients = new List<string>();
            public readonly List<string> Messages = new List<string>();
            public string Password;

            public SmtpListener(int port)
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                Task.Run(Accept);
            }

            private async Task Accept()
            {
                while (true)
                {
                    // Connections are served one at a time, each to completion, so Recipients and
                    // Messages are never written by two sessions at once.
                    using (TcpClient client = await listener.AcceptTcpClientAsync())
                    using (NetworkStream stream = client.GetStream())
                    {
                        Serve(new StreamReader(stream), new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" });
                    }
                }
            }

            private void Serve(StreamReader reader, StreamWriter writer)
            {
                writer.WriteLine("220 localhost");
                for (string line = reader.ReadLine(); line != null && line != "QUIT"; line = reader.ReadLine())
                {
                    if (line.StartsWith("EHLO"))
                    {
                        writer.WriteLine("250-localhost\r\n250 AUTH LOGIN");
                    }
                    else if (line == "AUTH LOGIN")
                    {
                        // AUTH LOGIN takes the username and the password as two base64 replies to
                        // two 334 challenges; the username is read and dropped, and the password
                        // is decoded and kept.
                        writer.WriteLine("334 VXNlcm5hbWU6");
                        reader.ReadLine();
                        writer.WriteLine("334 UGFzc3dvcmQ6");
                        Password = Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadLine()));
                        writer.WriteLine("235 ok");
                    }
                    else if (line == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        StringBuilder message = new StringBuilder();
                        // The message runs until a line holding only a dot, the SMTP end-of-data
                        // mark, and is stored with \n in place of CRLF.
                        for (line = reader.ReadLine(); line != "."; line = reader.ReadLine())
                        {
                            message.Append(line).Append('\n');
                        }
                        Messages.Add(message.ToString());
                        writer.WriteLine("250 ok");
                    }
                    else
                    {
                        // MAIL FROM, RCPT TO and any other command get 250; only RCPT TO is
                        // recorded, as the text after its eight-character prefix.
                        if (line.StartsWith("RCPT TO:"))
                        {
                            Recipients.Add(line.Substring(8).Trim());
                        }
                        writer.WriteLine("250 ok");
                    }
                }
                writer.WriteLine("221 bye");
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }
    }
}
