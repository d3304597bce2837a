/*
 * Holds an application's last update time together with a version name and environment type.
 */
using System;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 最后更新时间对象
    /// </summary>
    public class LastUpdateTimeOjbect
    {
        public int ApplicationID { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public string VersionName;
        public string EnvironmentType;
    }
}
