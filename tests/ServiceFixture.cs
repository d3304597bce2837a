/*
 * Brings up one service with a fresh SQLite database, shared by every test class in the "service"
 * collection, which xUnit runs one after another, so rows one test writes stay visible to the
 * next. The constructor deletes the database file, loads schema and seed rows in one sqlite3 run,
 * starts the service and polls until a config request succeeds; Dispose stops it after the
 * collection ends.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyvivia.ConfigService.Tests
{
    /// <summary>
    /// Makes a test database from db/schema.sql with the rows below, starts the service through Main.Start() with
    /// this project's App.config, and calls it over HTTP on 127.0.0.1.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Appended after the schema in the same sqlite3 input; in this verbatim string each
        /// doubled quote becomes one, so the file row stores {"a":1}.
        /// </summary>
        private const string Rows = @"
insert into tb_bel_application_category values (1,'Root',0,'root'),(2,'Platform',1,'Platform BU'),(3,'Orders',2,'Orders team');
insert into tb_bel_application values (1,'Global','gkey','web',2,'ready','check.htm'),(2,'OrderService','okey','web',3,'ready','check.htm'),(3,'Unmapped','ukey','job',2,'ready','check.htm');
insert into tb_bel_monitor_contact values (1,'Alice','13800000001','alice@example.com'),(2,'Bob','13800000002','bob@example.com');
insert into re_bel_application_contact values (2,1);
insert into re_bel_application_category_contact values (3,2);
insert into tb_bel_server values (1,'web01','10.0.0.1',80),(2,'web02','10.0.0.2',8080);
insert into tb_bel_server_ip values (1,'127.0.0.1'),(2,'10.0.0.2');
insert into re_bel_application_server values (1,2,'http://web01/orders','/srv/orders','PRO','ready',1),(2,2,'http://web02/orders','/srv/orders','UAT','ready',1),
 (1,1,'http://web01/global','/srv/global','PRO','ready',1),(2,1,'http://web02/global','/srv/global','PRO','stopped',1),(1,6,'','','DEV','ready',1);
insert into tb_bel_application_version values (1,'1.0'),(2,'1.1');
insert into tb_bel_application_config_publish_lastUpdateTime values (2,'PRO',1,'2026-12-01 10:00:00'),(2,'PRO',2,'2026-12-10 10:00:00'),(1,'PRO',1,'2026-12-01 09:00:00'),(1,'PRO',2,'2026-12-09 09:00:00');
insert into tb_bel_application_config_file_publish_lastUpdateTime values (2,'PRO',2,'2026-12-11 10:00:00');
insert into tb_bel_application_config_publish values (2,'PRO',1,'db.host','old','False',0),(2,'PRO',2,'db.host','new','False',0),(2,'PRO',2,'secret','xyz','True',7),
 (1,'PRO',1,'log.level','info','False',0),(1,'PRO',2,'log.level','warn','False',0),(1,'PRO',2,'db.host','global','False',0);
insert into tb_bel_application_config_file_publish values (2,'PRO',2,'app.json','{""a"":1}');
";
        /// <summary>
        /// The trailing slash makes relative paths such as LogCollect/Report append to the base
        /// address.
        /// </summary>
        private readonly HttpClient client = new HttpClient() { BaseAddress = new Uri("http://127.0.0.1:" + ConfigurationManager.AppSettings["Port"] + "/") };

        public ServiceFixture()
        {
            // File.Delete does nothing when the file is absent, so a first run needs no database.
            File.Delete(DatabasePath);
            Sqlite(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")) + Rows);
            Main.Start();
            // The publish times and environments load in the background.
            for (int i = 0; i < 100 && (int)Get("Config/GetConfigs?appid=2&lastUpdateTime=2000-01-01")["Code"] != 1; i++)
            {
                // At most 100 tries of 100 ms, about ten seconds; after that the constructor
                // returns even without a Code 1 answer, and the tests then fail.
                Thread.Sleep(100);
            }
        }

        private static string DatabasePath
        {
            // Reads the Data Source key of the ConnectionStringApplication setting.
            get { return (string)new DbConnectionStringBuilder() { ConnectionString = ConfigurationManager.AppSettings["ConnectionStringApplication"] }["Data Source"]; }
        }

        /// <summary>
        /// Runs SQL on the test database with the sqlite3 shell and answers what it prints.
        /// </summary>
        public static string Sqlite(string sql)
        {
            ProcessStartInfo start = new ProcessStartInfo("sqlite3", DatabasePath) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                // Closing stdin lets sqlite3 reach end of input and exit; stdout is read to the
                // end before WaitForExit so a full pipe cannot stall the child process.
                process.StandardInput.Write(sql);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Trim drops the trailing newline, so one-row output compares as a bare line.
                return output.Trim();
            }
        }

        public JObject Get(string path)
        {
            // GetStringAsync throws on a non-success status.
            return Parse(client.GetStringAsync(path).Result);
        }

        public JObject Post(string path, string json = "")
        {
            HttpResponseMessage response = client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            // Unlike Get, reads the body whatever the status code, so refusals still come back as
            // JSON objects.
            return Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Times stay as the service wrote them.
        /// </summary>
        private static JObject Parse(string json)
        {
            // Otherwise Json.NET would turn date strings into DateTime values and re-format them.
            return JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings() { DateParseHandling = DateParseHandling.None });
        }

        public void Dispose()
        {
            Main.Stop();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
