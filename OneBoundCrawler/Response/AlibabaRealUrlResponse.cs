/*
 * Carries the base status fields plus an item id, url, word and error text.
 */
namespace OneBoundCrawler.Response
{
    public class AlibabaRealUrlResponse : BaseResponse
    {

        public long  num_iid { get; set; }

        public string url { get; set; }

        public string word { get; set; }

        public string error { get; set; }




    }
}
