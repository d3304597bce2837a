/*
 * Appends collector error records to the tb_log_file_collect_error table through the base
 * provider's Add, using one shared instance from GetInstance. As with the progress table, the
 * static constructor registers the property-to-column map once before first use, and connections
 * come from a single master source built from Comm.ConnectionString. No update or lookup logic is
 * defined here.
 */
using Cyvivia.Common;
using Cyvivia.Common.Expressions;
using Cyvivia.ConfigService.Model;
using System;
using System.Collections.Generic;
using System.Data;


namespace Cyvivia.ConfigService.DataProvider
{
    public class LogFileCollectErrorManager : SqlDbProvider<LogFileCollectError>
    {
        #region 私有变量
        /// <summary>
        /// Table name returned by DataSourceName.
        /// </summary>
        private const string DATA_SOURCE_NAME = @"tb_log_file_collect_error";
        private static LogFileCollectErrorManager _instance;
        #endregion
        #region 构造函数
        public LogFileCollectErrorManager(string connStr) : base(connStr) { }
        public LogFileCollectErrorManager() { }
        static LogFileCollectErrorManager() { InitializeModelAttribute(); }
        #endregion
        #region 实现父类
        private static void InitializeModelAttribute()
        {
            // Id is mapped as Int64 here, matching the long key of LogFileCollectError; unlike the
            // progress map, the application, server and folder entries have their third flag set
            // like the position fields.
            ModelProvider.InitializeModelAttribute<LogFileCollectError>(
                new ModelDataAttribute("Id", "id", DbType.Int64, true, true, false, false, false, 0),
                new ModelDataAttribute("ApplicationId", "application_id", DbType.Int32, false, false, true, true, true, 0),
                new ModelDataAttribute("ServerId", "server_id", DbType.Int32, false, false, true, true, true, 0),
                new ModelDataAttribute("LogFolder", "log_folder", DbType.String, false, false, true, true, true, ""),
                new ModelDataAttribute("LastCollectFile", "last_collect_file", DbType.String, false, false, true, true, true, ""),
                new ModelDataAttribute("LastCollectIndex", "last_collect_index", DbType.Int64, false, false, true, true, true, 0),
                new ModelDataAttribute("ErrorType", "error_type", DbType.String, false, false, false, true, true, ""),
                new ModelDataAttribute("ErrorMessage", "error_message", DbType.String, false, false, false, true, true, ""),
                new ModelDataAttribute("CreationTime", "creation_time", DbType.DateTime, false, false, false, true, true)
                );
        }
        public override string DataSourceName
        {
            get { return DATA_SOURCE_NAME; }
        }
        protected override IEnumerable<ConnectionSource> LoadConnectionSource()
        {
            List<ConnectionSource> conns = new List<ConnectionSource>();
            //主数据库
            ConnectionSource masterConn = new ConnectionSource(Comm.ConnectionString, DatabaseSourceTypeEnum.Master);
            // The master source is the only entry returned.
            conns.Add(masterConn);
            return conns;
        }
        protected override void CreateSplitDataSourceList()
        {

        }
        #endregion
        #region 单例构造
        public static LogFileCollectErrorManager GetInstance()
        {
            // The first call creates the instance; every later call returns that same object.
            if (_instance == null)
            {
                _instance = new LogFileCollectErrorManager();
            }
            return _instance;
        }
        #endregion
    }
}
