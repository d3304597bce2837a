/*
 * Stores log-collection progress in the tb_log_file_collect_data table. The static constructor
 * registers the property-to-column map before the type is first used, and GetInstance hands out
 * one shared manager. Report then either updates the row matching application, server and log
 * folder or inserts a new one. Connections come from a single master source built from
 * Comm.ConnectionString.
 */
using Cyvivia.Common;
using Cyvivia.Common.Expressions;
using Cyvivia.ConfigService.Model;
using System;
using System.Collections.Generic;
using System.Data;
using Cyvivia.Performance.Cat;

namespace Cyvivia.ConfigService.DataProvider
{
    public class LogFileCollectDataManager : SqlDbProvider<LogFileCollectData>
    {
        #region 私有变量
        private const string DATA_SOURCE_NAME = @"tb_log_file_collect_data";
        private static LogFileCollectDataManager _instance;
        #endregion
        #region 构造函数
        public LogFileCollectDataManager(string connStr) : base(connStr) { }
        public LogFileCollectDataManager() { }
        static LogFileCollectDataManager() { InitializeModelAttribute(); }
        #endregion
        #region 实现父类
        private static void InitializeModelAttribute()
        {
            // Each entry pairs a model property with its column and DbType, followed by flags and,
            // for most, a value whose meaning ModelProvider defines; Id is the only entry with the
            // first two flags set.
            ModelProvider.InitializeModelAttribute<LogFileCollectData>(
                new ModelDataAttribute("Id", "id", DbType.Int32, true, true, false, false, false, 0),
                new ModelDataAttribute("ApplicationId", "application_id", DbType.Int32, false, false, false, true, true, 0),
                new ModelDataAttribute("ServerId", "server_id", DbType.Int32, false, false, false, true, true, 0),
                new ModelDataAttribute("LogFolder", "log_folder", DbType.String, false, false, false, true, true, ""),
                new ModelDataAttribute("LastCollectFile", "last_collect_file", DbType.String, false, false, true, true, true, ""),
                new ModelDataAttribute("LastCollectIndex", "last_collect_index", DbType.Int64, false, false, true, true, true, 0),
                new ModelDataAttribute("LastCollectTime", "last_collect_time", DbType.DateTime, false, false, true, true, true, null),
                new ModelDataAttribute("UpdateTime", "update_time", DbType.DateTime, false, false, false, true, true),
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
            conns.Add(masterConn);
            return conns;
        }
        protected override void CreateSplitDataSourceList()
        {

        }
        #endregion
        #region 单例构造
        public static LogFileCollectDataManager GetInstance()
        {
            // Created lazily on the first call; later calls return the same instance.
            if (_instance == null)
            {
                _instance = new LogFileCollectDataManager();
            }
            return _instance;
        }
        #endregion
        #region Action
        [CoreCat]
        public void Report(LogFileCollectData model)
        {
            var appid = model.ApplicationId;
            var serverid = model.ServerId;
            var logFolder = model.LogFolder;
            // Matches on application, server and folder together; for example a report for app 5,
            // server 7, folder logs only finds a row holding all three of those values.
            var old = this.Single(new ModelSelectProperties<LogFileCollectData>().WhereAnd(o => o.ApplicationId == appid && o.ServerId == serverid && o.LogFolder == logFolder));
            if (old != null)
            {
                // Only the progress fields and UpdateTime change, so the stored CreationTime is
                // kept and the incoming Id and CreationTime are ignored.
                old.LastCollectFile = model.LastCollectFile;
                old.LastCollectIndex = model.LastCollectIndex;
                old.LastCollectTime = model.LastCollectTime;
                old.UpdateTime = DateTime.Now;
                this.Update(old);
            }
            else
            {
                // New rows get the same server time for both timestamps, replacing whatever the
                // caller sent.
                model.CreationTime = model.UpdateTime = DateTime.Now;
                this.Add(model);
            }
        }
        #endregion
    }
}
