/*
 * Holds the base status plus the GoodsSearchItem that GetItemData fills when StateCode is "200".
 */
using Mellatec.Api.Domain.Items;

namespace OneBoundCrawler.Response
{


    public class PinduoduoItemGetResponse : BaseResponse
    {
        public GoodsSearchItem GoodsSearchItem { get; set; }


    }
}
