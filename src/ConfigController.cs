/*
 * Serves a configuration service from an API controller. Client applications fetch key/value
 * settings or whole config files, and operators read application, category, contact and server
 * records from SQL Server. Each method that queries opens its own SqlDbAccess on
 * Comm.ConnectionString, builds the SQL text by concatenation and maps the rows into response
 * objects. Results travel in ResponseInfo: Code 1 is success and 0 is an exception or a missing
 * record, while GetConfigs and GetConfigFile also use 2 (client current or nothing published) and
 * 3 (no environment resolved for the caller). Update-time tables, the environment lookup and the
 * global application id come from Comm.
 */
using Cyvivia.Common;
using Cyvivia.Performance.Cat;
using Cyvivia.SOA.Framework.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 配置应用相关API
    /// </summary>
    public class ConfigController : Cyvivia.SOA.Framework.Server.CyviviaApiController
    {
        /// <summary>
        /// 设置配置文件项最后更新时间
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<Dictionary<string, DateTime>> SetLastUpdateTime()
        {
            // Asks Comm.GetLastUpdateTimeFromDB to reload the item update times, then returns
            // whatever Comm.LastUpdateTime holds after that call.
            try
            {
                // The reload must come before LastUpdateTime is read on the next line, or the
                // response would carry the table from the previous reload.
                Comm.GetLastUpdateTimeFromDB();
                //返回数据
                return new ResponseInfo<Dictionary<string, DateTime>>() { Code = 1, Msg = "ok", Value = Comm.LastUpdateTime };
            }
            catch (Exception ex)
            {
                // Any failure during the reload is logged to Cat and reported as Code 0 with the
                // exception text instead of propagating to the framework.
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<Dictionary<string, DateTime>>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// 设置配置文件文件最后更新时间
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<Dictionary<string, DateTime>> SetFileLastUpdateTime()
        {
            // Same pattern as SetLastUpdateTime, but for config files: it reloads through
            // Comm.GetFileLastUpdateTimeFromDB and returns Comm.FileLastUpdateTime.
            try
            {
                Comm.GetFileLastUpdateTimeFromDB();
                //返回数据
                return new ResponseInfo<Dictionary<string, DateTime>>() { Code = 1, Msg = "ok", Value = Comm.FileLastUpdateTime };
            }
            catch (Exception ex)
            {
                // Failures become Code 0 carrying the exception message; no Value is set in that
                // case.
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<Dictionary<string, DateTime>>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// 设置应用运行环境
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<string> SetApplicationEnvironment()
        {
            // Triggers Comm.SetEnvironmentType and reports only success or failure; the response
            // carries no Value, even on Code 1.
            try
            {
                Comm.SetEnvironmentType();
                //返回数据
                return new ResponseInfo<string>() { Code = 1, Msg = "ok" };
            }
            catch (Exception ex)
            {
                // Exceptions from the environment setup are logged to Cat and returned as Code 0.
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<string>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// 获取应用配置内容
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <param name="lastUpdateTime">最后更新时间</param>
        /// <returns></returns>
        public ResponseInfo<ConfigOjbect> GetConfigs([NotNull]int appid, [NotNull]DateTime lastUpdateTime)
        {
            // A missing vname becomes "", which the loaders treat as "use the newest version for
            // this application and environment".
            string vname = base.Request["vname"] ?? "";
            string appKey = base.Request["appKey"] + string.Empty;
            // filterKeys may be null or a comma-separated list of keys; the loaders filter by key
            // only when it is non-empty.
            string filterKeys = base.Request["filterKeys"];
            try
            {
                // The environment comes from the application id plus the caller's IP. A null or
                // empty result stops the request with Code 3 before any config query runs.
                string EnvironmentType = Comm.GetEnvironmentType(appid, base.ClientIp);
                if (string.IsNullOrEmpty(EnvironmentType))
                {
                    return new ResponseInfo<ConfigOjbect>() { Code = 3, Msg = "Failed to get the IP" };
                }
                // This is the server-side publish time for this application, environment and
                // version, compared next with the time the client already holds.
                DateTime LastUpdateTime = Comm.GetLastUpdateTime(appid, EnvironmentType, vname);
                // The comparison is strict, so equal times count as current. Example: client sends
                // 10:05 and server holds 10:05, so the client gets "No Update"; client sends 10:00
                // and server holds 10:05, so full values are loaded and returned along with 10:05.
                if (lastUpdateTime < LastUpdateTime)
                {
                    // The three loaders each open their own connection and apply the same
                    // application, environment, version and filterKeys selection. Values and
                    // encryption flags therefore cover the same rows, while the resource map keeps
                    // only keys with a positive resource_sid.
                    Dictionary<string, string> configinfo = LoadConfigFromDB(appid, EnvironmentType, vname, filterKeys);
                    Dictionary<string, bool> encrypt = LoadEncryptFromDB(appid, EnvironmentType, vname, filterKeys);
                    Dictionary<string, int> resource = LoadResourceFromDB(appid, EnvironmentType, vname, filterKeys);
                    //返回数据
                    return new ResponseInfo<ConfigOjbect>() { Code = 1, Msg = "ok", Value = new ConfigOjbect() { Configinfo = configinfo, Encrypt = encrypt, LastUpdateTime = LastUpdateTime, Environment = EnvironmentType, Resource = resource } };
                }
                else
                {
                    // DateTime.MinValue from Comm.GetLastUpdateTime marks "nothing published". A
                    // client sending MinValue also lands here, because MinValue < MinValue is
                    // false.
                    if (LastUpdateTime == DateTime.MinValue)
                    {
                        return new ResponseInfo<ConfigOjbect>() { Code = 2, Msg = EnvironmentType + " No Publish" };
                    }
                    else
                    {
                        return new ResponseInfo<ConfigOjbect>() { Code = 2, Msg = "No Update" };
                    }
                }
            }
            catch (Exception ex)
            {
                // Loader failures have already been written through Comm.WriteError and Cat before
                // they are rethrown to here, so one failure is logged again here and returned as
                // Code 0.
                LogInfoWriter.GetInstance().Error("GetConfigs", ex);
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<ConfigOjbect>() { Code = 0, Msg = ex.Message };
            }
        }

        /// <summary>
        /// 获取应用配置文件内容
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <param name="lastUpdateTime">最后更新时间</param>
        /// <returns></returns>
        public ResponseInfo<ConfigFileObject> GetConfigFile([NotNull]int appid, [NotNull]DateTime lastUpdateTime)
        {
            // Follows the same flow as GetConfigs (vname default, environment from caller IP,
            // timestamp comparison, codes 1/2/3/0), but it takes no key filter and uses the file
            // publish time.
            string vname = base.Request["vname"] ?? "";
            string appKey = base.Request["appKey"] + string.Empty;
            try
            {
                // An empty environment again means the caller's IP could not be mapped, so the
                // response is Code 3.
                string EnvironmentType = Comm.GetEnvironmentType(appid, base.ClientIp);
                if (string.IsNullOrEmpty(EnvironmentType))
                {
                    return new ResponseInfo<ConfigFileObject>() { Code = 3, Msg = "Failed to get the IP" };
                }
                // File publish times are tracked separately from item publish times, so a client
                // may be current for items yet stale for files, or the reverse.
                DateTime LastUpdateTime = Comm.GetFileLastUpdateTime(appid, EnvironmentType, vname);
                // Only when the client's time is strictly older is the full file set read; the
                // returned LastUpdateTime is the server's value for the client to send next time.
                if (lastUpdateTime < LastUpdateTime)
                {
                    //返回数据
                    return new ResponseInfo<ConfigFileObject>() { Code = 1, Msg = "ok", Value = new ConfigFileObject() { FileContent = LoadConfigFile(appid, EnvironmentType, vname), LastUpdateTime = LastUpdateTime } };
                }
                else
                {
                    // MinValue means no file set has been published for this environment, which
                    // produces "<environment> No Publish" instead of "No Update".
                    if (LastUpdateTime == DateTime.MinValue)
                    {
                        return new ResponseInfo<ConfigFileObject>() { Code = 2, Msg = EnvironmentType + " No Publish" };
                    }
                    else
                    {
                        return new ResponseInfo<ConfigFileObject>() { Code = 2, Msg = "No Update" };
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception from LoadConfigFile or the time lookup is logged under the
                // "GetConfigFile" tag and to Cat, then returned as Code 0.
                LogInfoWriter.GetInstance().Error("GetConfigFile", ex);
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<ConfigFileObject>() { Code = 0, Msg = ex.Message };
            }
        }

        /// <summary>
        /// 从数据库读取配置信息的key、value
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <param name="EnvironmentType">环境变量标记</param>
        /// <param name="VersionName">config版本名称</param>
        /// <returns></returns>
        [CoreCat]
        private Dictionary<string, string> LoadConfigFromDB(int appid, string EnvironmentType, string VersionName, string filterKeys)
        {
            // Keys are unique here; when several result rows share a key, the row read last
            // supplies the value.
            Dictionary<string, string> configinfo = new Dictionary<string, string>();

            // The using block disposes the connection whether the query succeeds or the catch
            // rethrows.
            using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
            {
                try
                {
                    StringBuilder sqlSelect = new StringBuilder();
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        // Encoding runs before the quotes are added, so the delimiters added on
                        // the next line stay as SQL quotes. Example: "a,b" becomes "'a','b'".
                        // Spaces are not trimmed, so "a, b" gives "'a',' b'" and the second entry
                        // will not match a key named "b".
                        filterKeys = Information.EncodingSqlString(filterKeys);
                        filterKeys = "'" + filterKeys.Replace(",", "','") + "'";
                    }
                    // VersionName is encoded only when present; an empty value is left as is and
                    // selects the newest-version branch below.
                    if (!string.IsNullOrEmpty(VersionName))
                        VersionName = Information.EncodingSqlString(VersionName);
                    // The first half of the query selects this application's own rows for the
                    // resolved environment.
                    sqlSelect.Append("select m_key,m_value,version from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "'");
                    // With no VersionName, the version is max(version) over this application's
                    // rows in that environment.
                    if (!String.IsNullOrEmpty(VersionName))
                        sqlSelect.Append(" and version='" + VersionName + "'");
                    else
                        sqlSelect.Append(" and version=(select max(version) from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')");
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        sqlSelect.Append(" and m_key in (" + filterKeys + ")");
                    }
                    // The second half adds rows from the application Comm.GlobalId for every key
                    // this application does not define under the same environment and version
                    // condition, so an application's own value overrides the global one. The {1}
                    // condition appears both in the NOT IN subquery and in the outer WHERE. When
                    // no VersionName is given, its max(version) is computed over appid's rows, not
                    // GlobalId's.
                    sqlSelect.Append(string.Format(" union select m_key,m_value,version from view_bel_application_config_publish where application_id={0} and m_key not in (select m_key from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "' {1}) and environment_type='" + EnvironmentType + "' {1}", Comm.GlobalId, !string.IsNullOrEmpty(VersionName) ? " and version='" + VersionName + "'" : " and version=(select max(version) from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')"));
                    // The filter is appended a second time because each SELECT in a UNION has its
                    // own WHERE; the earlier filter limits only the application's half.
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        sqlSelect.Append(" and m_key in (" + filterKeys + ")");
                    }
                    // UNION drops rows that are identical in key, value and version. The same key
                    // can still appear twice when two rows differ in value.
                    DataTable dt = DbExecute.GetDataTable(sqlSelect.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        // ToTable(true, "version") gives one row per distinct version present in
                        // the result.
                        DataView view = new DataView(dt);
                        DataTable DistinctDt = view.ToTable(true, "version");
                        // When the result mixes versions and the caller named none, the method
                        // throws instead of merging values from different versions. The caller's
                        // catch turns this into Code 0.
                        if (DistinctDt.Rows.Count > 1 && string.IsNullOrEmpty(VersionName))
                        {
                            throw new Exception("数据库存在多个版本，但未传入参数vid");
                        }
                        else
                        {
                            // Rows are copied in table order; on a repeated key the later row
                            // overwrites the earlier one instead of making Add throw.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                string key = dt.Rows[i]["m_key"].ToString();
                                if (configinfo.ContainsKey(key))
                                    configinfo[key] = dt.Rows[i]["m_value"].ToString();
                                else
                                    configinfo.Add(key, dt.Rows[i]["m_value"].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is recorded with the application id and in Cat, then rethrown so
                    // GetConfigs can turn it into a Code 0 response.
                    Comm.WriteError(ex, appid);
                    Cat.GetProducer().LogError(ex);
                    throw;
                }
            }
            return configinfo;
        }

        /// <summary>
        /// 从数据库读取配置文件信息的key、value
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <param name="EnvironmentType">环境变量标记</param>
        /// <param name="VersionName">config版本名称</param>
        /// <returns></returns>
        [CoreCat]
        private Dictionary<string, string> LoadConfigFile(int appid, string EnvironmentType, string VersionName)
        {
            // The map goes from file name to file content; a repeated file name keeps the content
            // of the row read last.
            Dictionary<string, string> configinfo = new Dictionary<string, string>();

            using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
            {
                try
                {
                    StringBuilder sqlSelect = new StringBuilder();
                    // Only the version is encoded; no key filter exists for files.
                    if (!string.IsNullOrEmpty(VersionName))
                        VersionName = Information.EncodingSqlString(VersionName);
                    // Unlike the item loaders, this query has no union with the global
                    // application, so only the application's own files are returned.
                    sqlSelect.Append("select name as filename,[content],version from view_bel_application_config_file_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "'");
                    // As with items, an empty VersionName selects max(version) for this
                    // application and environment.
                    if (!String.IsNullOrEmpty(VersionName))
                        sqlSelect.Append(" and version='" + VersionName + "'");
                    else
                        sqlSelect.Append(" and version=(select max(version) from view_bel_application_config_file_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')");
                    // An empty result leaves the dictionary empty, and GetConfigFile still returns
                    // it under Code 1.
                    DataTable dt = DbExecute.GetDataTable(sqlSelect.ToString());
                    if (dt.Rows.Count > 0)
                    {
                        DataView view = new DataView(dt);
                        DataTable DistinctDt = view.ToTable(true, "version");
                        // This is the same mixed-version guard as LoadConfigFromDB: more than one
                        // distinct version with no requested version throws.
                        if (DistinctDt.Rows.Count > 1 && string.IsNullOrEmpty(VersionName))
                        {
                            throw new Exception("数据库存在多个版本，但未传入参数vid");
                        }
                        else
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // The key is the aliased file name column; the content column is
                                // read as text through ToString, which gives "" for a database
                                // null.
                                string key = dt.Rows[i]["filename"].ToString();
                                if (configinfo.ContainsKey(key))
                                    configinfo[key] = dt.Rows[i]["content"].ToString();
                                else
                                    configinfo.Add(key, dt.Rows[i]["content"].ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged with the application id and in Cat, then rethrown to
                    // GetConfigFile.
                    Comm.WriteError(ex, appid);
                    Cat.GetProducer().LogError(ex);
                    throw;
                }
            }
            return configinfo;
        }

        /// <summary>
        /// 从数据库读取配置信息的加密状态
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <param name="EnvironmentType">环境变量标记</param>
        /// <param name="VersionName">config版本名称</param>
        /// <returns></returns>
        [CoreCat]
        private Dictionary<string, bool> LoadEncryptFromDB(int appid, string EnvironmentType, string VersionName, string filterKeys)
        {
            // The row selection is the same as LoadConfigFromDB's (own rows, then global rows for
            // missing keys, same version and filterKeys rules), but each key maps to its
            // encryption flag, and there is no mixed-version check.
            Dictionary<string, bool> encrypt = new Dictionary<string, bool>();

            using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
            {
                try
                {
                    // Turns the comma list into a quoted SQL list in the same way as
                    // LoadConfigFromDB, so both loaders see the same keys.
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        filterKeys = Information.EncodingSqlString(filterKeys);
                        filterKeys = "'" + filterKeys.Replace(",", "','") + "'";
                    }
                    if (!string.IsNullOrEmpty(VersionName))
                        VersionName = Information.EncodingSqlString(VersionName);
                    // isnull(need_encrypt,0) turns a missing flag into 0, so such a key comes back
                    // as false.
                    string sqlSelect = "select m_key,isnull(need_encrypt,0) need_encrypt from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "'";
                    // The version condition mirrors LoadConfigFromDB so the flags line up with the
                    // values it returns.
                    if (!String.IsNullOrEmpty(VersionName))
                        sqlSelect += " and version='" + VersionName + "'";
                    else
                        sqlSelect += " and version=(select max(version) from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')";
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        sqlSelect += " and m_key in (" + filterKeys + ")";
                    }
                    // Global rows are taken only for keys the application lacks, with the same
                    // version condition reused inside and outside the NOT IN subquery.
                    sqlSelect += string.Format(" union select m_key,isnull(need_encrypt,0) need_encrypt from view_bel_application_config_publish where application_id={0} and m_key not in (select m_key from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "' {1}) and environment_type='" + EnvironmentType + "' {1}", Comm.GlobalId, !string.IsNullOrEmpty(VersionName) ? " and version='" + VersionName + "'" : " and version=(select max(version) from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')");
                    // The key filter is repeated for the global half of the UNION, as in
                    // LoadConfigFromDB.
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        sqlSelect += " and m_key in (" + filterKeys + ")";
                    }
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string key = dt.Rows[i]["m_key"].ToString();
                            if (encrypt.ContainsKey(key))
                                encrypt[key] = bool.Parse(dt.Rows[i]["need_encrypt"].ToString());
                            else
                                encrypt.Add(key, bool.Parse(dt.Rows[i]["need_encrypt"].ToString()));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged with the application id and rethrown, so a single bad flag fails the
                    // whole GetConfigs request with Code 0.
                    Comm.WriteError(ex, appid);
                    Cat.GetProducer().LogError(ex);
                    throw;
                }
            }
            return encrypt;
        }

        /// <summary>
        /// 从数据库读取配置信息的资源项
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <param name="EnvironmentType">环境变量标记</param>
        /// <param name="VersionName">config版本名称</param>
        /// <returns></returns>
        [CoreCat]
        private Dictionary<string, int> LoadResourceFromDB(int appid, string EnvironmentType, string VersionName, string filterKeys)
        {
            // The map goes from key to resource id, and only keys with a positive id are included.
            Dictionary<string, int> resource = new Dictionary<string, int>();

            using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
            {
                try
                {
                    // The filter list is built the same way as in the other item loaders, so the
                    // three result maps agree on which keys are eligible.
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        filterKeys = Information.EncodingSqlString(filterKeys);
                        filterKeys = "'" + filterKeys.Replace(",", "','") + "'";
                    }
                    if (!string.IsNullOrEmpty(VersionName))
                        VersionName = Information.EncodingSqlString(VersionName);
                    // isnull(resource_sid,0) maps a missing resource to 0, which the loop below
                    // skips.
                    string sqlSelect = "select m_key,isnull(resource_sid,0) resource_sid from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "'";
                    if (!String.IsNullOrEmpty(VersionName))
                        sqlSelect += " and version='" + VersionName + "'";
                    else
                        sqlSelect += " and version=(select max(version) from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')";
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        sqlSelect += " and m_key in (" + filterKeys + ")";
                    }
                    // Global rows fill in keys the application does not define, under the same
                    // version condition as the application's own rows.
                    sqlSelect += string.Format(" union select m_key,isnull(resource_sid,0) resource_sid from view_bel_application_config_publish where application_id={0} and m_key not in (select m_key from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "' {1}) and environment_type='" + EnvironmentType + "' {1}", Comm.GlobalId, !string.IsNullOrEmpty(VersionName) ? " and version='" + VersionName + "'" : " and version=(select max(version) from view_bel_application_config_publish where application_id=" + appid + " and environment_type='" + EnvironmentType + "')");
                    // The filter is applied again to the global half of the UNION.
                    if (!string.IsNullOrEmpty(filterKeys))
                    {
                        sqlSelect += " and m_key in (" + filterKeys + ")";
                    }
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string key = dt.Rows[i]["m_key"].ToString();
                            // TryParse leaves resourcesid at 0 when the text is not a number, so
                            // such rows are skipped like nulls.
                            int resourcesid = 0;
                            int.TryParse(dt.Rows[i]["resource_sid"].ToString(), out resourcesid);
                            // Only positive ids are kept. Example: resource_sid 17 stores key to
                            // 17, while 0, -3 or a null turned into 0 add nothing.
                            if (resourcesid > 0)
                            {
                                if (resource.ContainsKey(key))
                                    resource[key] = int.Parse(dt.Rows[i]["resource_sid"].ToString());
                                else
                                    resource.Add(key, int.Parse(dt.Rows[i]["resource_sid"].ToString()));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged with the application id and rethrown to GetConfigs.
                    Comm.WriteError(ex, appid);
                    Cat.GetProducer().LogError(ex);
                    throw;
                }
            }
            return resource;
        }
        /// <summary>
        /// 获取应用列表
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<List<ApplicationObject>> GetApplicationList()
        {
            // Returns every row of tb_bel_application with no filter; an empty table gives an
            // empty list under Code 1.
            try
            {

                List<ApplicationObject> applicationList = new List<ApplicationObject>();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {
                    // Column aliases give the names the reader loop uses; renaming one requires
                    // changing both places.
                    string sqlSelect = "SELECT id as appId,name as appName,application_key as appKey FROM tb_bel_application";
                    using (DbDataReader dr = DbExecute.GetDataReader(sqlSelect))
                    {
                        while (dr.Read())
                        {
                            ApplicationObject applicationObject = new ApplicationObject();
                            // Convert.ToInt32 throws on a database null id, and the catch turns
                            // that into Code 0 for the whole list.
                            applicationObject.AppId = Convert.ToInt32(dr["appId"]);
                            applicationObject.AppName = dr["appName"].ToString();
                            applicationObject.AppKey = dr["appKey"].ToString();
                            applicationList.Add(applicationObject);
                        }
                    }
                }
                //返回数据
                return new ResponseInfo<List<ApplicationObject>>() { Code = 1, Msg = "ok", Value = applicationList };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<List<ApplicationObject>>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// 获取应用信息
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<ApplicationObject> GetApplication(int appid)
        {
            // Unlike most endpoints, this method has no try/catch, so database or conversion
            // errors propagate to the framework instead of becoming Code 0.
            ApplicationObject applicationObject = null;
            using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
            {
                // This lookup also reads application_type, which GetApplicationList does not fill.
                string sqlSelect = "SELECT id as appId,name as appName,application_key as appKey,application_type FROM tb_bel_application where id=" + appid;
                using (DbDataReader dr = DbExecute.GetDataReader(sqlSelect))
                {
                    // Only the first row is read; when no row exists applicationObject stays null,
                    // which selects the "not found" response below.
                    if (dr.Read())
                    {
                        applicationObject = new ApplicationObject();
                        applicationObject.AppId = Convert.ToInt32(dr["appId"]);
                        applicationObject.AppName = dr["appName"].ToString();
                        applicationObject.AppKey = dr["appKey"].ToString();
                        applicationObject.ApplicationType = dr["application_type"].ToString();
                    }
                }
            }
            // A missing application gives Code 0 with a message and no Value, the same code an
            // exception would give elsewhere.
            if (applicationObject == null)
            {
                return new ResponseInfo<ApplicationObject>() { Code = 0, Msg = "未找到该应用" };
            }
            else
                return new ResponseInfo<ApplicationObject>() { Code = 1, Msg = "ok", Value = applicationObject };
        }


        /// <summary>
        /// 获取应用详情
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<ApplicationDetail> GetApplicationDetail(string appName)
        {
            // Builds the detail in stages on one connection: the application by name, then its
            // category, then the parent category's description, then the merged contacts. Later
            // stages run only when the application was found. There is no try/catch, so errors
            // propagate.
            ApplicationDetail applicationDetail = null;
            using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
            {
                // The name is matched exactly; if several applications share it, "top 1" without
                // ORDER BY leaves the choice of row to the database.
                string sqlSelect = "SELECT top 1 id as appId,name as appName,application_key as appKey,application_category_id FROM tb_bel_application where name='" + Information.EncodingSqlString(appName) + "'";
                using (DbDataReader dr = DbExecute.GetDataReader(sqlSelect))
                {
                    if (dr.Read())
                    {
                        applicationDetail = new ApplicationDetail();
                        applicationDetail.AppId = Convert.ToInt32(dr["appId"]);
                        applicationDetail.AppName = dr["appName"].ToString();
                        applicationDetail.AppKey = dr["appKey"].ToString();
                        // Convert.ToInt32 throws InvalidCastException when application_category_id
                        // is null, and that reaches the framework uncaught.
                        applicationDetail.ApplicationCategoryId = Convert.ToInt32(dr["application_category_id"]);
                    }
                }
                if (applicationDetail != null)
                {
                    // The category row provides the category name and an initial BU value taken
                    // from its description.
                    sqlSelect = "select top 1 name,parent_id,[description] from tb_bel_application_category where id=" + applicationDetail.ApplicationCategoryId;
                    // parentid stays 0 when no category row exists, which skips the parent lookup
                    // below.
                    int parentid = 0;
                    using (DbDataReader dr = DbExecute.GetDataReader(sqlSelect))
                    {
                        if (dr.Read())
                        {
                            applicationDetail.ApplicationCategory = dr["name"].ToString();
                            applicationDetail.ApplicationBU = dr["description"].ToString();
                            parentid = Convert.ToInt32(dr["parent_id"]);
                        }
                    }
                    // Only a parent id above 1 replaces the BU with the parent's description.
                    // Example: a category with parent 3 takes its BU from category 3, while a
                    // parent of 0 or 1 keeps the category's own description.
                    if (parentid > 1)
                    {
                        sqlSelect = "select top 1 name,[description] from tb_bel_application_category where id=" + parentid;
                        using (DbDataReader dr = DbExecute.GetDataReader(sqlSelect))
                        {
                            if (dr.Read())
                            {
                                applicationDetail.ApplicationBU = dr["description"].ToString();
                            }
                        }
                    }
                    // Contacts attached directly to the application are unioned with contacts
                    // attached to its category. DISTINCT removes rows identical in name, SMS and
                    // email.
                    sqlSelect = "select distinct name,sms,email from (select b.name,b.sms,b.email from re_bel_application_contact a inner join tb_bel_monitor_contact b on b.id=a.contact_id where a.application_id=" + applicationDetail.AppId + " union select b.name,b.sms,b.email from re_bel_application_category_contact a inner join tb_bel_monitor_contact b on b.id=a.contact_id inner join tb_bel_application c on a.application_category_id=c.application_category_id where c.id=" + applicationDetail.AppId + ") a";
                    using (DbDataReader dr = DbExecute.GetDataReader(sqlSelect))
                    {
                        while (dr.Read())
                        {
                            // Each row appends to all three strings, so the Nth entries belong to
                            // the same contact. Concatenating onto null gives "", so the strings
                            // build up as ",A" then ",A,B".
                            applicationDetail.ApplicationContact = applicationDetail.ApplicationContact + "," + dr["name"].ToString();
                            applicationDetail.ContactEmails = applicationDetail.ContactEmails + "," + dr["email"].ToString();
                            applicationDetail.ContactMobiles = applicationDetail.ContactMobiles + "," + dr["sms"].ToString();
                        }
                    }

                    // Substring(1) drops the leading comma added by the first append, so ",A,B"
                    // becomes "A,B"; with no contacts the field stays null.
                    if (!string.IsNullOrEmpty(applicationDetail.ApplicationContact)) applicationDetail.ApplicationContact = applicationDetail.ApplicationContact.Substring(1);
                    if (!string.IsNullOrEmpty(applicationDetail.ContactEmails)) applicationDetail.ContactEmails = applicationDetail.ContactEmails.Substring(1);
                    if (!string.IsNullOrEmpty(applicationDetail.ContactMobiles)) applicationDetail.ContactMobiles = applicationDetail.ContactMobiles.Substring(1);
                }
            }
            if (applicationDetail == null)
            {
                return new ResponseInfo<ApplicationDetail>() { Code = 0, Msg = "未找到该应用" };
            }
            else
                return new ResponseInfo<ApplicationDetail>() { Code = 1, Msg = "ok", Value = applicationDetail };
        }

        /// <summary>
        /// 获取服务器列表
        /// </summary>
        /// <returns></returns>
        public ResponseInfo<List<ServerObject>> GetServerList()
        {
            // Returns every row of tb_bel_server; an empty table gives an empty list under Code 1.
            try
            {
                List<ServerObject> serverList = new List<ServerObject>();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {
                    // The WHERE clause "1=1" filters nothing, so all servers are returned.
                    string sqlSelect = "SELECT [id] as ServerId,[name] as ServerName,[ip_address] as ServerIP,port FROM [tb_bel_server] where 1=1";
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ServerObject serverObject = new ServerObject();
                        // int.Parse goes through ToString, so a null id gives "" and throws, and
                        // the catch turns that into Code 0.
                        serverObject.ServerId = int.Parse(dt.Rows[i]["ServerId"].ToString());
                        serverObject.ServerName = dt.Rows[i]["ServerName"].ToString();
                        serverObject.ServerIP = dt.Rows[i]["ServerIP"].ToString();
                        serverObject.Port = dt.Rows[i]["port"].ToString();
                        serverList.Add(serverObject);
                    }
                }
                //返回数据
                return new ResponseInfo<List<ServerObject>>() { Code = 1, Msg = "ok", Value = serverList };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<List<ServerObject>>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// 获取应用在服务器上的部署信息
        /// </summary>
        /// <param name="environment">环境</param>
        /// <returns></returns>
        public ResponseInfo<List<ApplicationServerObject>> GetApplicationServerList([NotNull]string environment)
        {
            // Lists deployments in one environment. The two methods below use the same query and
            // row mapping, changing only the key in the WHERE clause, so edits to the filter or
            // mapping need to be repeated in all three.
            try
            {
                List<ApplicationServerObject> applicationServerList = new List<ApplicationServerObject>();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {

                    // Both the deployment row and the application must have status 'ready'. The
                    // last clause keeps a row when its check_filename is 'scanv.htm' and it is
                    // online, when check_filename is some other value, or when application_id is
                    // 64. A null check_filename matches neither comparison, so such rows drop out
                    // unless application_id is 64. The WHERE test on tb_bel_application.status
                    // also removes rows the LEFT JOIN matched to no application.
                    string sqlSelect = string.Format("SELECT [server_id],[application_id],[service_address],[ip_address],[local_path],[environment_type],re_bel_application_server.status,re_bel_application_server.is_online FROM [re_bel_application_server] left join [tb_bel_server] on re_bel_application_server.server_id=tb_bel_server.id left join tb_bel_application on re_bel_application_server.application_id=tb_bel_application.id where 1=1 and environment_type='{0}' and re_bel_application_server.status='ready' and tb_bel_application.status='ready' and (check_filename='scanv.htm' and re_bel_application_server.is_online=1 or check_filename<>'scanv.htm' or application_id=64)", Information.EncodingSqlString(environment));
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ApplicationServerObject applicationServerObject = new ApplicationServerObject();
                        applicationServerObject.ServerId = int.Parse(dt.Rows[i]["server_id"].ToString());
                        applicationServerObject.AppId = int.Parse(dt.Rows[i]["application_id"].ToString());
                        // Concatenating with string.Empty turns a database null into "" instead of
                        // throwing.
                        applicationServerObject.ServiceAddress = dt.Rows[i]["service_address"] + string.Empty;
                        applicationServerObject.ServerIp = dt.Rows[i]["ip_address"] + string.Empty;
                        applicationServerObject.LocalPath = dt.Rows[i]["local_path"] + string.Empty;
                        applicationServerObject.Environment = dt.Rows[i]["environment_type"] + string.Empty;
                        applicationServerObject.Status = dt.Rows[i]["status"] + string.Empty;
                        // Convert.ToBoolean throws on a null is_online, and one such row fails the
                        // whole list with Code 0.
                        applicationServerObject.IsOnline = Convert.ToBoolean(dt.Rows[i]["is_online"]);
                        applicationServerList.Add(applicationServerObject);
                    }
                }
                //返回数据
                return new ResponseInfo<List<ApplicationServerObject>>() { Code = 1, Msg = "ok", Value = applicationServerList };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<List<ApplicationServerObject>>() { Code = 0, Msg = ex.Message };
            }
        }

        /// <summary>
        /// 获取应用在服务器上的部署信息
        /// </summary>
        /// <param name="serverId">服务器Id</param>
        /// <returns></returns>
        public ResponseInfo<List<ApplicationServerObject>> GetApplicationServerListByServerId(int serverId)
        {
            // Same query and mapping as GetApplicationServerList, but filtered by server id
            // instead of environment, so one server's ready deployments across every environment
            // are returned.
            try
            {
                List<ApplicationServerObject> applicationServerList = new List<ApplicationServerObject>();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {

                    // serverId is an int, so the formatted WHERE value is plain digits; the status
                    // and check_filename rules match the other deployment queries.
                    string sqlSelect = string.Format("SELECT [server_id],[application_id],[service_address],[ip_address],[local_path],[environment_type],re_bel_application_server.status,re_bel_application_server.is_online FROM [re_bel_application_server] left join [tb_bel_server] on re_bel_application_server.server_id=tb_bel_server.id left join tb_bel_application on re_bel_application_server.application_id=tb_bel_application.id where 1=1 and server_id={0} and re_bel_application_server.status='ready' and tb_bel_application.status='ready' and (check_filename='scanv.htm' and re_bel_application_server.is_online=1 or check_filename<>'scanv.htm' or application_id=64)", serverId);
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ApplicationServerObject applicationServerObject = new ApplicationServerObject();
                        applicationServerObject.ServerId = int.Parse(dt.Rows[i]["server_id"].ToString());
                        applicationServerObject.AppId = int.Parse(dt.Rows[i]["application_id"].ToString());
                        applicationServerObject.ServiceAddress = dt.Rows[i]["service_address"] + string.Empty;
                        applicationServerObject.ServerIp = dt.Rows[i]["ip_address"] + string.Empty;
                        applicationServerObject.LocalPath = dt.Rows[i]["local_path"] + string.Empty;
                        applicationServerObject.Environment = dt.Rows[i]["environment_type"] + string.Empty;
                        applicationServerObject.Status = dt.Rows[i]["status"] + string.Empty;
                        // A null is_online throws here and fails the whole list with Code 0.
                        applicationServerObject.IsOnline = Convert.ToBoolean(dt.Rows[i]["is_online"]);
                        applicationServerList.Add(applicationServerObject);
                    }
                }
                //返回数据
                return new ResponseInfo<List<ApplicationServerObject>>() { Code = 1, Msg = "ok", Value = applicationServerList };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<List<ApplicationServerObject>>() { Code = 0, Msg = ex.Message };
            }
        }

        /// <summary>
        /// 获取应用在服务器上的部署信息
        /// </summary>
        /// <param name="appid">应用Id</param>
        /// <returns></returns>
        public ResponseInfo<List<ApplicationServerObject>> GetApplicationServerListByApplicationId(int appid)
        {
            // Same query and mapping again, filtered by application id, so one application's ready
            // deployments across servers and environments are returned.
            try
            {
                List<ApplicationServerObject> applicationServerList = new List<ApplicationServerObject>();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {

                    // When appid is 64 the check_filename clause always holds, so its rows depend
                    // only on the two 'ready' status checks.
                    string sqlSelect = string.Format("SELECT [server_id],[application_id],[service_address],[ip_address],[local_path],[environment_type],re_bel_application_server.status,re_bel_application_server.is_online FROM [re_bel_application_server] left join [tb_bel_server] on re_bel_application_server.server_id=tb_bel_server.id left join tb_bel_application on re_bel_application_server.application_id=tb_bel_application.id where 1=1 and application_id={0} and re_bel_application_server.status='ready' and tb_bel_application.status='ready' and (check_filename='scanv.htm' and re_bel_application_server.is_online=1 or check_filename<>'scanv.htm' or application_id=64)", appid);
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ApplicationServerObject applicationServerObject = new ApplicationServerObject();
                        applicationServerObject.ServerId = int.Parse(dt.Rows[i]["server_id"].ToString());
                        applicationServerObject.AppId = int.Parse(dt.Rows[i]["application_id"].ToString());
                        applicationServerObject.ServiceAddress = dt.Rows[i]["service_address"] + string.Empty;
                        applicationServerObject.ServerIp = dt.Rows[i]["ip_address"] + string.Empty;
                        applicationServerObject.LocalPath = dt.Rows[i]["local_path"] + string.Empty;
                        applicationServerObject.Environment = dt.Rows[i]["environment_type"] + string.Empty;
                        applicationServerObject.Status = dt.Rows[i]["status"] + string.Empty;
                        // As in the sibling methods, a null is_online turns the whole response
                        // into Code 0.
                        applicationServerObject.IsOnline = Convert.ToBoolean(dt.Rows[i]["is_online"]);
                        applicationServerList.Add(applicationServerObject);
                    }
                }
                //返回数据
                return new ResponseInfo<List<ApplicationServerObject>>() { Code = 1, Msg = "ok", Value = applicationServerList };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<List<ApplicationServerObject>>() { Code = 0, Msg = ex.Message };
            }
        }

        /// <summary>
        /// Identifies the calling server by its request IP through tb_bel_server_ip, so a server
        /// can be found through any of its registered addresses.
        /// </summary>
        public ResponseInfo<ServerObject> GetServerInfo()
        {
            try
            {
                ServerObject serverObject = new ServerObject();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {
                    // The returned ServerIP is the address stored in tb_bel_server, which can
                    // differ from the caller IP that matched in tb_bel_server_ip.
                    string sqlSelect = "SELECT top 1 a.id as ServerId,[name] as ServerName,a.[ip_address] as ServerIP,port FROM [tb_bel_server] a inner join tb_bel_server_ip b on a.id=b.server_id where 1=1 and b.ip_address='" + Information.EncodingSqlString(base.ClientIp) + "'";
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        serverObject.ServerId = int.Parse(dr["ServerId"].ToString());
                        serverObject.ServerName = dr["ServerName"].ToString();
                        serverObject.ServerIP = dr["ServerIP"].ToString();
                        serverObject.Port = dr["port"].ToString();
                    }
                    else
                    {
                        // An unregistered IP is thrown inside the try, so the caller receives Code
                        // 0 with "<ip>:服务器未注册" as Msg.
                        throw new Exception(base.ClientIp + ":服务器未注册");
                    }
                }
                //返回数据
                return new ResponseInfo<ServerObject>() { Code = 1, Msg = "ok", Value = serverObject };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<ServerObject>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// Performs the same lookup as GetServerInfo but for an IP supplied by the caller instead
        /// of the request's client IP.
        /// </summary>
        public ResponseInfo<ServerObject> GetServerInfoByIp(string ip)
        {
            try
            {
                ServerObject serverObject = new ServerObject();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {
                    string sqlSelect = "SELECT top 1 a.id as ServerId,[name] as ServerName,a.[ip_address] as ServerIP,port FROM [tb_bel_server] a inner join tb_bel_server_ip b on a.id=b.server_id where 1=1 and b.ip_address='" + Information.EncodingSqlString(ip) + "'";
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        serverObject.ServerId = int.Parse(dr["ServerId"].ToString());
                        serverObject.ServerName = dr["ServerName"].ToString();
                        serverObject.ServerIP = dr["ServerIP"].ToString();
                        serverObject.Port = dr["port"].ToString();
                    }
                    else
                    {
                        // An unknown IP produces Code 0 with that IP in the message.
                        throw new Exception(ip + ":服务器未注册");
                    }
                }
                //返回数据
                return new ResponseInfo<ServerObject>() { Code = 1, Msg = "ok", Value = serverObject };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<ServerObject>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// Looks a server up by its id in tb_bel_server directly, without the IP table.
        /// </summary>
        public ResponseInfo<ServerObject> GetServerInfoFromServerId([NotNull] int serverid)
        {
            try
            {
                ServerObject serverObject = new ServerObject();

                using (SqlDbAccess DbExecute = new SqlDbAccess(Comm.ConnectionString))
                {
                    string sqlSelect = "SELECT top 1 [id] as ServerId,[name] as ServerName,[ip_address] as ServerIP,port FROM [tb_bel_server] where id=" + serverid;
                    DataTable dt = DbExecute.GetDataTable(sqlSelect);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        serverObject.ServerId = int.Parse(dr["ServerId"].ToString());
                        serverObject.ServerName = dr["ServerName"].ToString();
                        serverObject.ServerIP = dr["ServerIP"].ToString();
                        serverObject.Port = dr["port"].ToString();
                    }
                    else
                    {
                        // A missing id is reported through Code 0, and the message text carries
                        // the request's client IP rather than the id.
                        throw new Exception(base.ClientIp + ":服务器未注册");
                    }
                }
                //返回数据
                return new ResponseInfo<ServerObject>() { Code = 1, Msg = "ok", Value = serverObject };
            }
            catch (Exception ex)
            {
                Cat.GetProducer().LogError(ex);
                return new ResponseInfo<ServerObject>() { Code = 0, Msg = ex.Message };
            }
        }
        /// <summary>
        /// Reads the mail settings and DbSignKey from the application's appSettings on every call.
        /// A key that is absent comes back as null in its field.
        /// </summary>
        public ResponseInfo<SmtpConfig> GetSmtpConfig()
        {
            SmtpConfig smtpConfig = new SmtpConfig();
            smtpConfig.SupportMailSmtp = System.Configuration.ConfigurationManager.AppSettings["SupportMailSmtp"];
            smtpConfig.SupportMailUsername = System.Configuration.ConfigurationManager.AppSettings["SupportMailUsername"];
            smtpConfig.SupportMailPassword = System.Configuration.ConfigurationManager.AppSettings["SupportMailPassword"];
            smtpConfig.SupportMailAddresss = System.Configuration.ConfigurationManager.AppSettings["SupportMailAddresss"];
            // Convert.ToInt32 turns a missing port setting into 0, but non-numeric text throws
            // FormatException, and this method has no try/catch.
            smtpConfig.SupportMailPort = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["SupportMailPort"]);
            smtpConfig.SupportMailTimeout = System.Configuration.ConfigurationManager.AppSettings["SupportMailTimeout"];
            smtpConfig.DbSignKey = System.Configuration.ConfigurationManager.AppSettings["DbSignKey"];
            return new ResponseInfo<SmtpConfig>() { Code = 1, Msg = "ok", Value = smtpConfig };
        }
    }
}
