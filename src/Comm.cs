/*
 * Caches configuration publish times and application environment assignments from SQL Server in
 * static dictionaries, and reports load failures by log and email. The two load methods run the
 * same query shape against the config and file publish tables and upsert into LastUpdateTime or
 * FileLastUpdateTime; the matching Get methods rebuild the same key and look it up.
 * SetEnvironmentType fills ApplicationEnvironment, which GetEnvironmentType reads with a
 * configured fallback. The load methods must run before the lookups, since no lookup loads data on
 * demand. The dictionaries are plain static fields shared by every caller.
 */
using Cyvivia.Common;
using Cyvivia.Common.IM;
using Cyvivia.Common.Net;
using Cyvivia.Performance.Cat;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;


namespace Cyvivia.ConfigService
{
    internal class Comm
    {
        /// <summary>
        /// Both settings are read once, when the type is initialized, and are null if the key is
        /// missing from app settings.
        /// </summary>
        public static readonly string ConnectionString = ConfigurationManager.AppSettings["ConnectionStringApplication"];
        public static readonly string GlobalId = ConfigurationManager.AppSettings["GlobalId"];
        /// <summary>
        /// Keys are "{appId}_{environment}_{version}", with an empty version for the latest-version
        /// row, e.g. "12_PRO_2.1" and "12_PRO_".
        /// </summary>
        public static Dictionary<string, DateTime> LastUpdateTime = new Dictionary<string, DateTime>();
        /// <summary>
        /// Keys are "{appId}_{ip}"; values are environment types.
        /// </summary>
        public static Dictionary<string, string> ApplicationEnvironment = new Dictionary<string, string>();
        public static Dictionary<string, DateTime> FileLastUpdateTime = new Dictionary<string, DateTime>();

        [CoreCat]
        public static void GetLastUpdateTimeFromDB()
        {
            // Set only after a row's id is parsed, so a failure while parsing a row reports the
            // previous row's id, or 0 on the first row.
            int app = 0;
            using (SqlDbAccess sqlserver = new SqlDbAccess(ConnectionString))
            {
                try
                {
                    // The first half yields one row per published version with its version name;
                    // the second half right joins each application and environment to its highest
                    // version_id and emits an empty version name. That row gives a versionless key
                    // holding the latest version's time.
                    string sql = @"select l.application_id,environment_type,version,last_update_time 
from tb_bel_application_config_publish_lastUpdateTime l inner join [dbo].[tb_bel_application_version] v on l.version_id=v.id 
union 
select l.application_id,l.environment_type,'',l.[last_update_time] 
from tb_bel_application_config_publish_lastUpdateTime l
right join (select application_id,environment_type,max(version_id) version_id from tb_bel_application_config_publish_lastUpdateTime group by application_id,environment_type) m
on l.application_id=m.application_id and l.environment_type=m.environment_type and l.version_id=m.version_id
order by application_id,environment_type";
                    DataTable db = sqlserver.GetDataTable(sql);
                    for (int i = 0; i < db.Rows.Count; i++)
                    {
                        LastUpdateTimeOjbect lastupdate = new LastUpdateTimeOjbect();
                        lastupdate.ApplicationID = int.Parse(db.Rows[i]["application_id"].ToString());
                        lastupdate.VersionName = db.Rows[i]["version"].ToString();
                        lastupdate.EnvironmentType = db.Rows[i]["environment_type"].ToString();
                        DateTime dt = Convert.ToDateTime(db.Rows[i]["last_update_time"].ToString());
                        lastupdate.LastUpdateTime = dt;
                        app = lastupdate.ApplicationID;
                        // For application 12, environment PRO and version 2.1, the key is
                        // "12_PRO_2.1".
                        string key = lastupdate.ApplicationID + "_" + lastupdate.EnvironmentType + "_" + lastupdate.VersionName;
                        // Upserting lets repeated loads refresh existing keys without a
                        // duplicate-key exception; keys no longer returned by the query keep their
                        // old values.
                        if (LastUpdateTime.ContainsKey(key))
                            LastUpdateTime[key] = dt;
                        else
                            LastUpdateTime.Add(key, dt);
                    }
                }
                catch (Exception ex)
                {
                    WriteError(ex, app);
                }
            }
        }

        [CoreCat]
        public static void GetFileLastUpdateTimeFromDB()
        {
            int app = 0;
            using (SqlDbAccess sqlserver = new SqlDbAccess(ConnectionString))
            {
                try
                {
                    // Same query shape as GetLastUpdateTimeFromDB, against the file publish table.
                    string sql = @"select l.application_id,environment_type,version,last_update_time 
from tb_bel_application_config_file_publish_lastUpdateTime l inner join [dbo].[tb_bel_application_version] v on l.version_id=v.id 
union 
select l.application_id,l.environment_type,'',l.[last_update_time] 
from tb_bel_application_config_file_publish_lastUpdateTime l 
right join 
(select application_id,environment_type,max(version_id) version_id 
 from tb_bel_application_config_file_publish_lastUpdateTime group by application_id,environment_type) m
on l.application_id=m.application_id and l.environment_type=m.environment_type and l.version_id=m.version_id
order by application_id,environment_type";
                    DataTable db = sqlserver.GetDataTable(sql);
                    for (int i = 0; i < db.Rows.Count; i++)
                    {
                        LastUpdateTimeOjbect lastupdate = new LastUpdateTimeOjbect();
                        lastupdate.ApplicationID = int.Parse(db.Rows[i]["application_id"].ToString());
                        lastupdate.VersionName = db.Rows[i]["version"].ToString();
                        lastupdate.EnvironmentType = db.Rows[i]["environment_type"].ToString();
                        DateTime dt = Convert.ToDateTime(db.Rows[i]["last_update_time"].ToString());
                        lastupdate.LastUpdateTime = dt;
                        app = lastupdate.ApplicationID;
                        // Must match the key built in GetFileLastUpdateTime or lookups miss.
                        string key = lastupdate.ApplicationID + "_" + lastupdate.EnvironmentType + "_" + lastupdate.VersionName;
                        if (FileLastUpdateTime.ContainsKey(key))
                            FileLastUpdateTime[key] = dt;
                        else
                            FileLastUpdateTime.Add(key, dt);
                    }
                }
                catch (Exception ex)
                {
                    WriteError(ex, app);
                }
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue for a key that was never loaded, so callers can compare
        /// against it without a separate existence check.
        /// </summary>
        public static DateTime GetLastUpdateTime(int ApplicationID, string EnvironmentType, string VersionName)
        {
            // GetLastUpdateTime(12, "PRO", "") builds "12_PRO_" and so returns the latest
            // version's time for that application and environment.
            string key = ApplicationID + "_" + EnvironmentType + "_" + VersionName;
            if (LastUpdateTime.ContainsKey(key))
                return LastUpdateTime[key];
            else
                return DateTime.MinValue;
        }

        public static DateTime GetFileLastUpdateTime(int ApplicationID, string EnvironmentType, string VersionName)
        {
            // Pass an empty VersionName to get the time of the highest version_id.
            string key = ApplicationID + "_" + EnvironmentType + "_" + VersionName;
            if (FileLastUpdateTime.ContainsKey(key))
                return FileLastUpdateTime[key];
            else
                return DateTime.MinValue;
        }

        [CoreCat]
        public static void SetEnvironmentType()
        {
            using (SqlDbAccess sqlserver = new SqlDbAccess(ConnectionString))
            {
                // Only servers with status 'ready' are included; a server with several IP rows
                // yields one key per IP, and the same key can appear once per distinct environment
                // type.
                string sql = @"SELECT distinct cast(application_id as varchar)+'_'+c.ip_address as keyName,environment_type 
FROM re_bel_application_server r
inner join [tb_bel_server] s
on s.id=r.server_id inner join tb_bel_server_ip c on s.id=c.server_id
where status='ready'";
                // No try block here, so a query failure propagates to the caller.
                DataTable dt = sqlserver.GetDataTable(sql);
                string key = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // When one key comes back with several environment types, the last row in
                    // result order wins.
                    key = dt.Rows[i]["keyName"].ToString();
                    if (ApplicationEnvironment.ContainsKey(key))
                    {
                        ApplicationEnvironment[key] = dt.Rows[i]["environment_type"].ToString();
                    }
                    else
                    {
                        ApplicationEnvironment.Add(key, dt.Rows[i]["environment_type"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// For a pair that was never loaded, the configured defaultEnvironment is returned, which
        /// is null if that setting is absent.
        /// </summary>
        public static string GetEnvironmentType(int appid, string ClientIp)
        {
            string key = appid + "_" + ClientIp;
            if (!ApplicationEnvironment.ContainsKey(key))
            {
                return ConfigurationManager.AppSettings["defaultEnvironment"];
            }
            try
            {
                return ApplicationEnvironment[key];
            }
            catch { return string.Empty; }
        }

        [CoreCat]
        public static void WriteError(Exception ex, int ApplicationId)
        {
            // Logs the full exception first, so the error is recorded even if the email step below
            // fails.
            LogInfoWriter.GetInstance("", 0, default(LogInfoWriter.LogLayout)).Error(ex);
            // Only the exception message is mailed, not the stack trace.
            SendEmail(ex.Message, ApplicationId);
        }

        [CoreCat]
        public static void SendEmail(string ErrorContent, int ApplicationId)
        {
            // ReportList is a semicolon-separated recipient list; when it is missing or empty, no
            // mail settings are read and nothing is sent.
            string list = ConfigurationManager.AppSettings["ReportList"];
            List<string> sendList = new List<string>();
            if (!string.IsNullOrEmpty(list))
            {
                string SupportMailSmtp = ConfigurationManager.AppSettings["SupportMailSmtp"];
                string SupportMailUsername = ConfigurationManager.AppSettings["SupportMailUsername"];
                string SupportMailPassword = ConfigurationManager.AppSettings["SupportMailPassword"];
                SupportMailPassword = DESHelper.DecryptDES(SupportMailPassword, NetUnits.Kml());
                string SupportMailAddresss = ConfigurationManager.AppSettings["SupportMailAddresss"];
                // Convert.ToInt32 on a missing setting gives 0.
                int SupportMailPort = Convert.ToInt32(ConfigurationManager.AppSettings["SupportMailPort"]);
                string SupportMailTimeout = ConfigurationManager.AppSettings["SupportMailTimeout"];
                // Each recipient gets a separate message built from the same settings.
                string[] arraylist = list.Split(';');
                bool flag = true;
                foreach (string mailto in arraylist)
                {
                    // Empty entries from doubled or trailing semicolons are skipped.
                    if (string.IsNullOrEmpty(mailto))
                    {
                        continue;
                    }
                    // Duplicate addresses are sent once: "a;b;a;" mails a and b.
                    if (sendList.Contains(mailto))
                    {
                        continue;
                    }
                    MailMessage em = new MailMessage();
                    em.From = SupportMailAddresss;
                    em.FromName = SupportMailAddresss;
                    em.SmtpHost = SupportMailSmtp;
                    em.SmtpPort = SupportMailPort;
                    em.Password = SupportMailPassword;
                    em.Username = SupportMailUsername;
                    em.To = mailto;
                    em.Subject = "鲜果园监控：CyviviaMonitor配置数据读取失败";

                    StringBuilder sb = new StringBuilder();
                    sb.Append("您好<br/><br/>");
                    sb.Append("ApplictionID:" + ApplicationId + "<br/><br/>");
                    // The password of the connection string is not mailed.
                    sb.Append("ConnectionString:" + Regex.Replace(Comm.ConnectionString ?? string.Empty, @"\b(password|pwd)\s*=[^;]*", "$1=***", RegexOptions.IgnoreCase) + "<br/><br/>");
                    sb.Append(ErrorContent + "<br/>");
                    // The send time is included because the same error can be mailed repeatedly on
                    // each failed load.
                    sb.Append(DateTime.Now + "<br/><br/>");
                    sb.Append("请及时查看并处理<br/><br/>");
                    sb.Append("鲜果园监控");
                    // Turns line breaks in the error message into HTML breaks so the HTML body
                    // keeps them.
                    em.Body = sb.ToString().Replace("\r\n", "<br />");
                    try
                    {
                        flag = em.Send();
                        // A recipient is recorded only after Send returns without throwing.
                        sendList.Add(mailto);
                    }
                    catch (Exception ex)
                    {
                        // Logs the failing recipient together with the whole list under the
                        // "ServiceError" logger before rethrowing.
                        LogInfoWriter.GetInstance("ServiceError", 0, default(LogInfoWriter.LogLayout)).Error(mailto + "," + list, ex);
                        flag = false;
                        // Rethrowing ends the loop, so recipients after the failing one receive
                        // nothing, and the exception reaches WriteError's caller.
                        throw ex;
                    }

                }
            }
        }
    }
}
