// Stand-ins for Cyvivia.Common's DESHelper, Cyvivia.Common.Net's NetUnits and Cyvivia.Common.IM's MailMessage
// (the maker's helpers for encrypted settings and mail). The mail goes out through System.Net.Mail.
using System;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;

namespace Cyvivia.Common
{
    public static class DESHelper
    {
        /// <summary>
        /// DES-CBC with PKCS#7 padding; the 8 bytes of the key serve as key and IV.
        /// </summary>
        public static string DecryptDES(string encrypted, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            byte[] input = Convert.FromBase64String(encrypted);
            using (DES des = DES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(keyBytes, keyBytes))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }
    }
}

namespace Cyvivia.Common.Net
{
    public static class NetUnits
    {
        /// <summary>
        /// The key of the DES-encrypted settings.
        /// </summary>
        public static string Kml()
        {
            return "CfgSvc48";
        }
    }
}

namespace Cyvivia.Common.IM
{
    public class MailMessage
    {
        public string From { get; set; }
        public string FromName { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string SmtpHost { get; set; }
        public int SmtpPort { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Sends the body as HTML; a failure throws.
        /// </summary>
        public bool Send()
        {
            using (SmtpClient client = new SmtpClient(SmtpHost, SmtpPort))
            using (System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(new MailAddress(From, FromName), new MailAddress(To)))
            {
                client.Credentials = new NetworkCredential(Username, Password);
                message.Subject = Subject;
                message.SubjectEncoding = Encoding.UTF8;
                message.Body = Body;
                message.BodyEncoding = Encoding.UTF8;
                message.IsBodyHtml = true;
                client.Send(message);
                return true;
            }
        }
    }
}
