/*
 * Models a search result as the base status fields plus a list of AlibabaItem entries, whose
 * snake_case property names mirror the item keys.
 */
using System.Collections.Generic;

namespace OneBoundCrawler.Response
{


    public class AlibabaItemSearchResponse : BaseResponse
    {
        public List<AlibabaItem> item { get; set; }


    }

    /// <summary>
    /// post_fee is nullable, so an absent fee stays null rather than zero. num_iid is a long item
    /// id.
    /// </summary>
    public class AlibabaItem
    {
        public string title { get; set; }

        public string pic_url { get; set; }

        public string promotion_price { get; set; }

        public string price { get; set; }

        public int sales { get; set; }

        public long num_iid { get; set; }

        public string seller_nick { get; set; }

        public string sample_id { get; set; }

        public decimal? post_fee { get; set; }

        
        public string area { get; set; }
        public string detail_url { get; set; }
     
    }
}
