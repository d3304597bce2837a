/*
 * Plain data holder for one server of an application, linked by AppId, with its address, IP, local
 * path, environment, status text and online flag.
 */
using System;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 服务信息
    /// </summary>
    public class ApplicationServerObject
    {
        public int ServerId { get; set; }
        public int AppId { get; set; }
        public string ServiceAddress { get; set; }
        public string ServerIp { get; set; }
        public string LocalPath { get; set; }
        public string Environment { get; set; }
        public string Status { get; set; }
        public bool IsOnline { get; set; }
    }
}
