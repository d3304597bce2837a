using System;
using System.Collections.Generic;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 配置对象
    /// </summary>
    public class ConfigOjbect
    {
        /// <summary>
        /// 配置列表
        /// </summary>
        public Dictionary<string, string> Configinfo { get; set; }
        /// <summary>
        /// 加密信息
        /// </summary>
        public Dictionary<string, bool> Encrypt { get; set; }
        /// <summary>
        /// Configinfo, Encrypt and Resource are keyed by configuration name; any of them may be
        /// null if not set.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }
        /// <summary>
        /// 环境信息
        /// </summary>
        public string Environment { get; set; }
        /// <summary>
        /// 配置版本
        /// </summary>
        public Dictionary<string, int> Resource { get; set; }
    }
}
