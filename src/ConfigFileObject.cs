/*
 * Holds a configuration file's key-value contents together with the time they were last updated.
 */
using System;
using System.Collections.Generic;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 配置文件对象
    /// </summary>
    public class ConfigFileObject
    {
        /// <summary>
        /// 配置文件中的内容
        /// </summary>
        public Dictionary<string, string> FileContent { get; set; }
        public DateTime LastUpdateTime { get; set; }
    }
}
