namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 服务信息
    /// </summary>
    public class ApplicationDetail
    {
        /// <summary>
        /// Plain data holder for an application and its contacts; multi-valued fields are joined
        /// with commas.
        /// </summary>
        public int AppId { get; set; }
        public string AppName { get; set; }
        public string AppKey { get; set; }
        //应用分类ID
        public int ApplicationCategoryId { get; set; }
        //应用分类BU
        public string ApplicationBU { get; set; }
        //应用分类
        public string ApplicationCategory { get; set; }
        //联系人姓名 如：联系人1,联系人2
        public string ApplicationContact { get; set; }
        //电话 多个以,分隔
        public string ContactMobiles { get; set; }
        //邮箱 多个以,分隔
        public string ContactEmails { get; set; } 
    }
}
