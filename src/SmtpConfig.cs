/*
 * Holds SMTP settings for outgoing mail, namely server, credentials, sender address, port and a
 * timeout kept as text, plus a DbSignKey string.
 */
namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 顾客报警发信---smtp配置表
    /// </summary>
    public class SmtpConfig
    {
        public string SupportMailSmtp { get; set; }
        public string SupportMailUsername { get; set; }
        public string SupportMailPassword { get; set; }
        public string SupportMailAddresss { get; set; }
        public int SupportMailPort { get; set; }
        public string SupportMailTimeout { get; set; }
        public string DbSignKey { get; set; }
    }
}
