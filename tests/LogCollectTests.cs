/*
 * Checks two log-collection endpoints against the shared running service: Report keeps one row per
 * application, server and folder, and Error stores a row only when both message and type are
 * given. Each test posts JSON, then reads the tables directly through the sqlite3 shell.
 */
using Newtonsoft.Json;
using Xunit;

namespace Cyvivia.ConfigService.Tests
{
    [Collection("service")]
    public class LogCollectTests
    {
        private readonly ServiceFixture service;

        public LogCollectTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void Report_InsertsThenUpdatesTheRowOfApplicationServerAndFolder()
        {
            // The first and third reports share application, server and folder, so the third must
            // update the first's row, while the second, with another folder, adds its own.
            var first = service.Post("LogCollect/Report", "{\"ApplicationId\":2,\"ServerId\":1,\"LogFolder\":\"/var/log/orders\",\"LastCollectFile\":\"a.log\",\"LastCollectIndex\":10}");
            service.Post("LogCollect/Report", "{\"ApplicationId\":2,\"ServerId\":1,\"LogFolder\":\"/var/log/other\",\"LastCollectFile\":\"c.log\",\"LastCollectIndex\":5}");
            service.Post("LogCollect/Report", "{\"ApplicationId\":2,\"ServerId\":1,\"LogFolder\":\"/var/log/orders\",\"LastCollectFile\":\"b.log\",\"LastCollectIndex\":20,\"LastCollectTime\":\"2026-12-13T08:00:00\"}");

            Assert.Equal("{\"Code\":1,\"Msg\":\"ok\",\"Value\":true}", first.ToString(Formatting.None));
            // sqlite3 joins columns with '|' and rows with a newline; the other folder sent no
            // time, so its last field prints empty, and the stored time has a space where the
            // report had 'T'.
            Assert.Equal("/var/log/orders|b.log|20|2026-12-13 08:00:00\n/var/log/other|c.log|5|",
                ServiceFixture.Sqlite("select log_folder,last_collect_file,last_collect_index,last_collect_time from tb_log_file_collect_data where application_id=2 order by log_folder;"));
        }

        [Fact]
        public void Error_StoresTheErrorAndRefusesEmptyMessageOrType()
        {
            var stored = service.Post("LogCollect/Error", "{\"ApplicationId\":2,\"ServerId\":1,\"LogFolder\":\"/var/log/orders\",\"ErrorType\":\"IO\",\"ErrorMessage\":\"disk full\"}");
            var noMessage = service.Post("LogCollect/Error", "{\"ApplicationId\":2,\"ErrorType\":\"IO\"}");
            var noType = service.Post("LogCollect/Error", "{\"ApplicationId\":2,\"ErrorMessage\":\"disk full\"}");

            Assert.Equal(1, (int)stored["Code"]);
            // Compared against the whole table, so this also proves the two refused posts wrote
            // nothing.
            Assert.Equal("2|/var/log/orders|IO|disk full", ServiceFixture.Sqlite("select application_id,log_folder,error_type,error_message from tb_log_file_collect_error;"));
            Assert.Equal("0 ErrorMessage不得为空", noMessage["Code"] + " " + noMessage["Msg"]);
            Assert.Equal("0 Error不得为空", noType["Code"] + " " + noType["Msg"]);
        }
    }
}
