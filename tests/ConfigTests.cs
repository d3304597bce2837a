/*
 * Exercises the service's HTTP actions through the shared ServiceFixture and checks the Code, Msg
 * and Value of each answer. In these tests 1 means success, 0 a failure or an unknown record, 2
 * nothing newer or nothing published, and 3 an application with no environment mapped. Some tests
 * add rows, or drop and restore views, so they rely on the service collection running them one at
 * a time.
 */
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace Cyvivia.ConfigService.Tests
{
    [Collection("service")]
    public class ConfigTests
    {
        private readonly ServiceFixture service;

        public ConfigTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void SetLastUpdateTime_ReloadsPublishTimes()
        {
            // Both rows belong to application 5, which no other test reads; the row with 1 in the
            // third column is expected under key 5_UAT_1.0, and the row with 2 under 5_UAT_.
            ServiceFixture.Sqlite("insert into tb_bel_application_config_publish_lastUpdateTime values (5,'UAT',1,'2026-12-05 08:00:00'),(5,'UAT',2,'2026-12-06 08:00:00');");

            var answer = service.Post("Config/SetLastUpdateTime");

            Assert.Equal("2026-12-05T08:00:00", (string)answer["Value"]["5_UAT_1.0"]);
            Assert.Equal("2026-12-06T08:00:00", (string)answer["Value"]["5_UAT_"]);
        }

        [Fact]
        public void SetFileLastUpdateTime_ReloadsFilePublishTimes()
        {
            ServiceFixture.Sqlite("insert into tb_bel_application_config_file_publish_lastUpdateTime values (5,'UAT',1,'2026-12-07 08:00:00');");

            var answer = service.Post("Config/SetFileLastUpdateTime");

            Assert.Equal("2026-12-07T08:00:00", (string)answer["Value"]["5_UAT_1.0"]);
        }

        [Fact]
        public void SetApplicationEnvironment_ReloadsTheEnvironmentOfEachAddress()
        {
            // Application 4 answers code 3 before the row exists, so the changed answer after the
            // Post shows that SetApplicationEnvironment reads the mapping again.
            Assert.Equal(3, (int)service.Get("Config/GetConfigs?appid=4&lastUpdateTime=2000-01-01")["Code"]);
            // The row ties server 1, which the caller's address resolves to (web01 in
            // GetServerInfo_ByCallerAddressByIpAndById), to application 4 in UAT; no count in the
            // other tests covers that server, application and environment together.
            ServiceFixture.Sqlite("insert into re_bel_application_server values (1,4,'','','UAT','ready',1);");

            Assert.Equal(1, (int)service.Post("Config/SetApplicationEnvironment")["Code"]);
            Assert.Equal("UAT No Publish", (string)service.Get("Config/GetConfigs?appid=4&lastUpdateTime=2000-01-01")["Msg"]);
        }

        [Fact]
        public void GetConfigs_AnswersTheLatestVersionWithGlobalKeysFilledIn()
        {
            // A lastUpdateTime a day before the newest publish, 2026-12-10 10:00, is old enough to
            // get the full settings back.
            var value = service.Get("Config/GetConfigs?appid=2&lastUpdateTime=2026-12-09")["Value"];

            Assert.Equal("{\"db.host\":\"new\",\"log.level\":\"warn\",\"secret\":\"xyz\"}", value["Configinfo"].ToString(Formatting.None));
            Assert.Equal("{\"db.host\":false,\"log.level\":false,\"secret\":true}", value["Encrypt"].ToString(Formatting.None));
            Assert.Equal("{\"secret\":7}", value["Resource"].ToString(Formatting.None));
            Assert.Equal("2026-12-10T10:00:00", (string)value["LastUpdateTime"]);
        }

        [Fact]
        public void GetConfigs_NamedVersionAndFilterKeys()
        {
            // vname picks the published version 1.0, whose values and time are older and which
            // lacks the secret key.
            var older = service.Get("Config/GetConfigs?appid=2&lastUpdateTime=2000-01-01&vname=1.0")["Value"];
            // filterKeys is a comma list; the answer keeps only those keys and lists them as
            // log.level then secret, not in the order they were asked for.
            var filtered = service.Get("Config/GetConfigs?appid=2&lastUpdateTime=2000-01-01&filterKeys=secret,log.level")["Value"];

            Assert.Equal("{\"db.host\":\"old\",\"log.level\":\"info\"}", older["Configinfo"].ToString(Formatting.None));
            Assert.Equal("2026-12-01T10:00:00", (string)older["LastUpdateTime"]);
            Assert.Equal("{\"log.level\":\"warn\",\"secret\":\"xyz\"}", filtered["Configinfo"].ToString(Formatting.None));
            Assert.Equal("{\"log.level\":false,\"secret\":true}", filtered["Encrypt"].ToString(Formatting.None));
        }

        [Fact]
        public void GetConfigs_NoUpdateNoPublishAndNoEnvironment()
        {
            // Passing exactly the newest publish time gives code 2, No Update, so a client already
            // holding that time is not sent the settings again.
            var current = service.Get("Config/GetConfigs?appid=2&lastUpdateTime=2026-12-10T10:00:00");
            // Application 6 has an environment, DEV, but nothing published there, which also gives
            // code 2.
            var unpublished = service.Get("Config/GetConfigs?appid=6&lastUpdateTime=2000-01-01");
            var unmapped = service.Get("Config/GetConfigs?appid=3&lastUpdateTime=2000-01-01");

            Assert.Equal("2 No Update", current["Code"] + " " + current["Msg"]);
            Assert.Equal("2 DEV No Publish", unpublished["Code"] + " " + unpublished["Msg"]);
            Assert.Equal(3, (int)unmapped["Code"]);
        }

        [Fact]
        public void GetConfigFile_AnswersTheFilesOrNoUpdate()
        {
            var answer = service.Get("Config/GetConfigFile?appid=2&lastUpdateTime=2000-01-01");

            Assert.Equal("{\"a\":1}", (string)answer["Value"]["FileContent"]["app.json"]);
            Assert.Equal("No Update", (string)service.Get("Config/GetConfigFile?appid=2&lastUpdateTime=2026-12-12")["Msg"]);
        }

        [Fact]
        public void GetConfigsAndGetConfigFile_AnswerCode0WhenThePublishedRowsCantBeRead()
        {
            // The LIKE pattern matches both views: % stands for _ in
            // view_bel_application_config_publish and for _file_ in
            // view_bel_application_config_file_publish. The appended ; lets the saved CREATE VIEW
            // texts run again as one batch in finally.
            string views = ServiceFixture.Sqlite("select sql || ';' from sqlite_master where name like 'view_bel_application_config%publish';");
            ServiceFixture.Sqlite("drop view view_bel_application_config_publish; drop view view_bel_application_config_file_publish;");
            try
            {
                var configs = service.Get("Config/GetConfigs?appid=2&lastUpdateTime=2000-01-01");
                var file = service.Get("Config/GetConfigFile?appid=2&lastUpdateTime=2000-01-01");

                Assert.Equal(0, (int)configs["Code"]);
                Assert.Contains("no such table: view_bel_application_config_publish", (string)configs["Msg"]);
                Assert.Equal(0, (int)file["Code"]);
            }
            finally
            {
                ServiceFixture.Sqlite(views);
            }
        }

        [Fact]
        public void GetApplicationList_AnswersEveryApplication()
        {
            var value = service.Get("Config/GetApplicationList")["Value"];

            Assert.Equal(3, value.Count());
            Assert.Equal("okey", (string)value[1]["AppKey"]);
        }

        [Fact]
        public void GetApplication_AnswersTheApplicationOrCode0()
        {
            var known = service.Get("Config/GetApplication?appid=2")["Value"];
            var unknown = service.Get("Config/GetApplication?appid=9");

            Assert.Equal("OrderService web", known["AppName"] + " " + known["ApplicationType"]);
            // An unknown id still gets an answer, with code 0 and a message in place of a value.
            Assert.Equal("0 未找到该应用", unknown["Code"] + " " + unknown["Msg"]);
        }

        [Fact]
        public void GetApplicationDetail_TakesTheParentCategoryBUAndJoinsContacts()
        {
            var value = service.Get("Config/GetApplicationDetail?appName=OrderService")["Value"];

            Assert.Equal("Orders", (string)value["ApplicationCategory"]);
            Assert.Equal("Platform BU", (string)value["ApplicationBU"]);
            // The three contact fields list the contacts in the same order, each joined with
            // commas and no spaces.
            Assert.Equal("Alice,Bob", (string)value["ApplicationContact"]);
            Assert.Equal("alice@example.com,bob@example.com", (string)value["ContactEmails"]);
            Assert.Equal("13800000001,13800000002", (string)value["ContactMobiles"]);
        }

        [Fact]
        public void GetServerList_AnswersEveryServer()
        {
            var value = service.Get("Config/GetServerList")["Value"];

            Assert.Equal(2, value.Count());
            Assert.Equal("web02 10.0.0.2 8080", value[1]["ServerName"] + " " + value[1]["ServerIP"] + " " + value[1]["Port"]);
        }

        [Fact]
        public void GetApplicationServerLists_AnswerReadyDeployments()
        {
            // The row that SetApplicationEnvironment_ReloadsTheEnvironmentOfEachAddress inserts is
            // for server 1, application 4 and UAT, so none of these three counts depends on test
            // order.
            var byEnvironment = service.Get("Config/GetApplicationServerList?environment=PRO")["Value"];
            var byServer = service.Get("Config/GetApplicationServerListByServerId?serverId=2")["Value"];
            var byApplication = service.Get("Config/GetApplicationServerListByApplicationId?appid=2")["Value"];

            Assert.Equal(2, byEnvironment.Count());
            var deployment = Assert.Single(byServer);
            Assert.Equal("2 UAT 10.0.0.2", deployment["AppId"] + " " + deployment["Environment"] + " " + deployment["ServerIp"]);
            Assert.Equal(2, byApplication.Count());
        }

        [Fact]
        public void GetServerInfo_ByCallerAddressByIpAndById()
        {
            // With no ip parameter, the server is looked up by the caller's own address.
            Assert.Equal("web01", (string)service.Get("Config/GetServerInfo")["Value"]["ServerName"]);
            Assert.Equal("web02", (string)service.Get("Config/GetServerInfoByIp?ip=10.0.0.2")["Value"]["ServerName"]);
            Assert.Equal("10.0.0.2", (string)service.Get("Config/GetServerInfoFromServerId?serverid=2")["Value"]["ServerIP"]);
            var unknown = service.Get("Config/GetServerInfoByIp?ip=10.9.9.9");
            Assert.Equal("0 10.9.9.9:服务器未注册", unknown["Code"] + " " + unknown["Msg"]);
            Assert.Equal("127.0.0.1:服务器未注册", (string)service.Get("Config/GetServerInfoFromServerId?serverid=99")["Msg"]);
        }

        [Fact]
        public void GetSmtpConfig_AnswersTheMailSettings()
        {
            var value = service.Get("Config/GetSmtpConfig")["Value"];

            Assert.Equal("127.0.0.1:18025 alerts", value["SupportMailSmtp"] + ":" + value["SupportMailPort"] + " " + value["SupportMailUsername"]);
            // The password comes back as the stored string, which differs from the mail-secret
            // that AlertTests expects on SMTP AUTH.
            Assert.Equal("r1VSlIeVcwh2vW5CKfmGWG==", (string)value["SupportMailPassword"]);
        }
    }
}
