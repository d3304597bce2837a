/*
 * Plain data carrier for one application record: its numeric id, name, key and application type.
 */
namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 应用信息
    /// </summary>
    public class ApplicationObject
    {
        public int AppId { get; set; }
        public string AppName { get; set; }
        public string AppKey { get; set; }
        public string ApplicationType { get; set; }
    }
}
