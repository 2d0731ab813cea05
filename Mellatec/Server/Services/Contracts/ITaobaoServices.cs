/*
 * Contracts for Taobao global access: exchanging an authorization code or refresh token for
 * tokens, previewing, creating, cancelling, paying and reading purchase orders per account, and
 * product detail and search.
 */
using System.Collections.Generic;
using Mellatec.Api.Domain.Items;
using Mellatec.Api.Enums;
using Mellatec.Api.JalneNoDtos;

namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// 淘宝全球（淘世界）授权
    /// </summary>
    public interface ITaobaoAuthService
    {
        AuthTokenDto GenerateAccessToken(string code);

        AuthTokenDto RefreshAccessToken(string refreshToken);
    }

    /// <summary>
    /// 淘宝采购单
    /// </summary>
    public interface ITaobaoPurchaseService
    {
        PreviewAuditOrderDto PreviewOrderForAudit(CreatePurchaseOrderInput param);

        PreviewPurchaseOrderDto PreviewPurchaseOrder(CreatePurchaseOrderInput input);

        PurchaseOrderDto CreatePurchaseOrder(long accountid, CreatePurchaseOrderInput input);

        /// <summary>
        /// CancelOrder and PayOrder take the purchase order ids as one string and return a single
        /// PurchaseOrderDto.
        /// </summary>
        PurchaseOrderDto CancelOrder(long accountid, string purchaseOrderIds, string remark);

        PurchaseOrderDto PayOrder(long accountid, string purchaseOrderIds, string remark);

        PurchaseOrderDto GetPurchaseOrder(long accountid, string purchaseOrderId, bool force = false);
    }

    /// <summary>
    /// 淘宝商品（多语言）详情与搜索
    /// </summary>
    public interface ITaobaoProductMultilingualService
    {
        GoodsSearchItem GetProductDetials(string productId);

        /// <summary>
        /// Unlike the 1688 multilingual search, this takes no language argument, and its sort has
        /// no default.
        /// </summary>
        List<GoodsListItem> GetProductList(string keyword, int pageIndex, int pageSize, GoodsListSortType sort);
    }
}
