/*
 * Response for a single item lookup: the base status fields plus one mapped GoodsSearchItem.
 */
using Mellatec.Api.Domain.Items;

namespace OneBoundCrawler.Response
{


    public class AlibabaItemGetResponse : BaseResponse
    {
        public GoodsSearchItem GoodsSearchItem { get; set; }


    }
}
