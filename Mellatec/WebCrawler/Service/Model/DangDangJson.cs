using Newtonsoft.Json;

namespace Mellatec.WebCrawler.Service.Model
{
    /// <summary>
    /// 当当JSON
    /// </summary>
    public class DangDangJson
    {
        /// <summary>
        /// 信息ID
        /// </summary>
        public string itemid { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string color { get; set; }
        /// <summary>
        /// 大小
        /// </summary>
        public string size { get; set; }
        /// <summary>
        /// 销售价格
        /// </summary>
        public string salePrice { get; set; }
        /// <summary>
        /// 产品ID价格
        /// </summary>
        public string proid_price { get; set; }
    }
}
