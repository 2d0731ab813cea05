namespace Mellatec.WebCrawler.Service.Model
{
    /// <summary>
    /// 淘口令接口JSON
    /// </summary>
    public class TaokoulingJson
    {
        /// <summary>
        /// 成功
        /// </summary>
        public string ret { get; set; }
        /// <summary>
        /// 链接
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 文本
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string picurl { get; set; }
        /// <summary>
        /// 口令ID
        /// </summary>
        public string taopwdOwnerId { get; set; }
        /// <summary>
        /// 有效时间
        /// </summary>
        public string validDate { get; set; }
    }
}
