/*
 * Plain data carrier for one registered server: id, name, IP address and a port held as text.
 */
namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 服务器信息
    /// </summary>
    public class ServerObject
    {
        public int ServerId { get; set; }
        public string ServerName { get; set; }
        public string ServerIP { get; set; }
        public string Port { get; set; }
    }
}
