/*
 * Wraps AliP4PUtils calls made with the caller's token. One call fetches a page of CPS offers
 * filtered by keyword, category and sort. The other builds a promotion URL for an offer id.
 */
using Mellatec.Server.Services.Contracts;
using System.Collections.Generic;

namespace Mellatec.Alibaba.Proxy.Service
{
    public class AlibabaDistributionService : IAlibabaDistributionService
    {
        public List<com.alibaba.p4p.param.AlibabaCpsOpenOfferDTO> GetProductsList(string token, int pageindex, int pagesize, string key, long? cid, string sort)
        {
            var api = new AliP4PUtils(token);
            var products = api.GetProducts(pageindex, pagesize, key, cid, sort);
            return products;
        }

        public string GetPromotionUrl(string token, long outid)
        {
            var api = new AliP4PUtils(token);
            // The two fixed numeric arguments are passed through unchanged; only the token and
            // outid vary from call to call.
            return api.GetPromotionUrl(791033, 810036, outid);
        }
    }
}
