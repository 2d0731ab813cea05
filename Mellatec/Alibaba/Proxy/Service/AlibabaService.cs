/*
 * Wraps calls to the platform SDK helpers (ProductsUtils, OrdersUtils, LogisticsUtils,
 * FXProductsUtils, AliP4PUtils, ActivityUtils) behind IAlibabaService. Each call creates a fresh
 * helper, using either a token passed in by the caller or an account loaded through
 * OpenAccountUtils. Account-based preview, order lookup and logistics calls share one recovery
 * path. When the SDK error message contains "Request need user authorized", RefreshToken gets a
 * new access token, stores it for the account, and the request is retried once. Order results are
 * mapped into PreviewOrCreateOrderResult, with integer amounts in hundredths turned into decimal
 * currency units, and product searches are mapped into GoodsListItem lists.
 */
using com.alibaba.fenxiao.crossborder.param;
using com.alibaba.fenxiao.param;
using com.alibaba.logistics.param;
using com.alibaba.product.param;
using com.alibaba.p4p.param;
using com.alibaba.trade.param;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using Mellatec.Server.Services.Contracts;
using Mellatec.Api;

using Mellatec.Api.Domain.Alibaba;
using Mellatec.Api.Domain.Items;
using Mellatec.Data.SqlClient;
using NetOceanSDKLib.Domain;
using NetOceanSDKLib;
using Mellatec.Api.Enums;

namespace Mellatec.Alibaba.Proxy.Service
{
    public class AlibabaService : IAlibabaService
    {
        #region 通用订单，产品

        /// <summary>
        /// productIds is copied to an array before the helper is built, so a null list throws
        /// before any request is sent.
        /// </summary>
        public bool PushProduct(string token, List<long> productIds)
        {
            return new ProductsUtils(token).PushProducts(productIds.ToArray());
        }
        public bool PushProduct(string token, string customerid, List<long> productIds)
        {
            return new ProductsUtils(token).PushProducts(customerid, productIds.ToArray());
        }
        /// <summary>
        /// Loads the purchase account, uses its app key, secret and stored refresh token to get a
        /// new access token, and saves that token with UpdateToken before returning it, so later
        /// account lookups see it. The auth retry branches below rely on this side effect.
        /// </summary>
        public string RefreshToken(long accountid)
        {
            var account = OpenAccountUtils.GetPurchaseAccount(accountid);
            var token = new AuthorizeUtils(account.AppKey, account.AppSecret).RefreshToken(account.RefreshToken).getAccess_token();
            OpenAccountUtils.UpdateToken(accountid, token);
            return token;
        }
        public AlibabaProductProductInfo GetProduct(string token, long productId)
        {
            return new ProductsUtils(token).GetProduct(productId);
        }
        public AlibabaProductProductInfo GetProduct(string token, string customerid, long productId)
        {
            return new ProductsUtils(token).GetProduct(customerid, productId);
        }
        /// <summary>
        /// The numeric customerid is passed on as its decimal string, so 42 becomes "42".
        /// </summary>
        public List<AlibabaCbuOverseasModelsProcurementOverseasProcureOffer> GetProductsList(string token, long customerid, string key)
        {
            return new ProductsUtils(token).GetProductsForKey(customerid.ToString(), key);
        }
        /// <summary>
        /// Uses a fixed token string, not a caller or account token. The helper takes the image URL
        /// first and the page index second.
        /// </summary>
        public List<LinkProductResult> ImageSearch(int pageIndex, string imgurl)
        {
            return new ProductsUtils("YOUR_ALIBABA_ACCESS_TOKEN").GetProductsForLinkplus(imgurl, pageIndex);
        }
        public string Translate(string token, string txt, string sourceLanguage, string targetLanguage)
        {
            return new ProductsUtils(token).Translate(txt, sourceLanguage, targetLanguage);
        }



        /// <summary>
        /// Cancels with the purchase account and a fixed reason text. No token refresh is attempted
        /// here, so an auth error reaches the caller unchanged.
        /// </summary>
        public bool CancelOrder(long accountid, long orderId)
        {
            var account = OpenAccountUtils.GetPurchaseAccount(accountid);
            return new OrdersUtils(account.Token, account.AppKey, account.AppSecret).CancelOrder(orderId, "买家取消");
        }

        /// <summary>
        /// Resolves the purchase account for accountid, then hands off to the private overload that
        /// takes an account.
        /// </summary>
        public PreviewOrCreateOrderResult PreviewOrder(long accountid, PreviewOrCreateOrderParam param)
        {
            var account = OpenAccountUtils.GetPurchaseAccount(accountid);

            return PreviewOrder(account, param);
        }

        /// <summary>
        /// Previews with the account chosen for ScopeType.审核, not a caller account. The preview
        /// runs on the thread pool while this thread blocks on it. A failure comes out of
        /// Task.WaitAll as an AggregateException, and a priced-by-description result comes back as
        /// null.
        /// </summary>
        public PreviewOrCreateOrderResult PreviewOrderForAudit(PreviewOrCreateOrderParam param)
        {
            PreviewOrCreateOrderResult goodsprices = null;

            List<Task> tasklist = new List<Task>();
            var auditaccount = OpenAccountUtils.GetAccountForScope(ScopeType.审核);

            tasklist.Add(Task.Run(() => goodsprices = PreviewOrder(auditaccount, param)));

            Task.WaitAll(tasklist.ToArray());
            return goodsprices;

        }

        /// <summary>
        /// Builds the SDK address and cargo list, previews once, and refreshes the token and
        /// retries once on an auth error. It returns null when any offer is priced by description;
        /// otherwise it maps the first preview's cargo prices, freight and payable total.
        /// </summary>
        private PreviewOrCreateOrderResult PreviewOrder(OpenAccountModel account, PreviewOrCreateOrderParam param)
        {
            var orderResult = new PreviewOrCreateOrderResult();

            var orderutils = new OrdersUtils(account.Token, account.AppKey, account.AppSecret);
            // Copies the address field by field into the SDK type. CreateAliOrder repeats the same
            // mapping.
            var address = new AlibabaTradeFastAddress();
            address.setFullName(param.Address.FullName);
            address.setAddress(param.Address.Address);
            address.setPostCode(param.Address.PostCode);
            address.setMobile(param.Address.Mobile);
            address.setProvinceText(param.Address.ProvinceText);
            address.setCityText(param.Address.CityText);
            address.setAreaText(param.Address.AreaText);

            // One SDK cargo per requested cargo, in the same order, carrying offer, spec and
            // quantity only.
            var cargos = new List<AlibabaTradeFastCargo>();
            param.Cargos.ForEach(p =>
            {
                var c = new AlibabaTradeFastCargo();
                c.setOfferId(p.OfferId);
                c.setSpecId(p.SpecId);
                c.setQuantity(p.Quantity);

                cargos.Add(c);
            });

            AlibabaCreateOrderPreviewResult orderResultJson;
            try
            {
                orderResultJson = orderutils.PreviewOrder(address, cargos);
            }
            catch (Exception exp)
            {
                // Only this message text triggers a refresh. The retry is not guarded, so a second
                // failure propagates as is.
                if (exp.Message.Contains("Request need user authorized"))
                {
                    orderutils = new OrdersUtils(RefreshToken(account.AccountId), account.AppKey, account.AppSecret);
                    orderResultJson = orderutils.PreviewOrder(address, cargos);
                }
                else
                {
                    // Any other error is rethrown wrapped, with the same message and the original
                    // as inner exception.
                    throw new Exception(exp.Message, exp);
                }
            }
            // If the platform lists offers whose postage is by description, no fixed total exists,
            // so the caller gets null instead of a partial result.
            if (orderResultJson.getPostFeeByDescOfferList() != null && orderResultJson.getPostFeeByDescOfferList().Count() > 0)
                return null;

            // Only the first preview result is used. An empty preview list makes First throw, and
            // a cargo without an offer id throws on .Value.
            orderResultJson.getOrderPreviewResuslt().First().getCargoList().ToList().ForEach(p =>
            {
                orderResult.Cargos.Add(new PreviewOrderResultCargo()
                {
                    OfferId = p.getOfferId().Value,
                    SpecId = p.getSpecId(),
                    Price = p.getFinalUnitPrice()
                });
            });

            var result = orderResultJson.getOrderPreviewResuslt().First();
            // A missing carriage becomes zero; otherwise hundredths are divided by 100, so 1250
            // gives 12.50. The payment total on the next line has no null check.
            orderResult.Freight = result.getSumCarriage() == null ? decimal.Zero : (decimal)result.getSumCarriage().Value / 100;
            orderResult.NeedPayAmount = (decimal)result.getSumPayment().Value / 100;

            return orderResult;
        }

        /// <summary>
        /// Places a real order with the purchase account. The cross-border or domestic SDK call is
        /// chosen by the account's IsOverseasInterface flag, and both results map to the same
        /// OrderId, Freight and NeedPayAmount. This method has no token refresh retry.
        /// </summary>
        public PreviewOrCreateOrderResult CreateAliOrder(long accountid, PreviewOrCreateOrderParam param)
        {
            var account = OpenAccountUtils.GetPurchaseAccount(accountid);
            var orderutils = new OrdersUtils(account.Token, account.AppKey, account.AppSecret);
            var address = new AlibabaTradeFastAddress();
            address.setFullName(param.Address.FullName);
            address.setAddress(param.Address.Address);
            address.setPostCode(param.Address.PostCode);
            address.setMobile(param.Address.Mobile);
            address.setProvinceText(param.Address.ProvinceText);
            address.setCityText(param.Address.CityText);
            address.setAreaText(param.Address.AreaText);

            var cargos = new List<AlibabaTradeFastCargo>();
            param.Cargos.ForEach(p =>
            {
                var c = new AlibabaTradeFastCargo();
                c.setOfferId(p.OfferId);
                c.setSpecId(p.SpecId);
                c.setQuantity(p.Quantity);

                cargos.Add(c);
            });

            var orderResult = new PreviewOrCreateOrderResult();
            if (account.IsOverseasInterface)
            {
                // The cross-border call also sends param.CustomerId. Its postage and total are
                // nullable and are read with .Value, so 3599 becomes 35.99.
                var crossorder = orderutils.CreateAliOrder(param.CustomerId, address, cargos, param.Remark);
                orderResult.OrderId = crossorder.getOrderId();
                orderResult.Freight = (decimal)crossorder.getPostFee().Value / 100;
                orderResult.NeedPayAmount = ((decimal)crossorder.getTotalSuccessAmount().Value / 100);
            }
            else
            {
                // The domestic result's postage and total are cast directly, with no nullable
                // unwrap.
                var modelorder = orderutils.CreateAliOrder(address, cargos, param.Remark);
                orderResult.OrderId = modelorder.getOrderId();
                orderResult.Freight = (decimal)modelorder.getPostFee() / 100;
                orderResult.NeedPayAmount = (decimal)modelorder.getTotalSuccessAmount() / 100;
            }

            return orderResult;
        }

        /// <summary>
        /// Token-based overloads build the helper with AliTokenType.中国版ISV, not with account app
        /// credentials, and return the raw SDK result.
        /// </summary>
        public AlibabaTradeCreateCrossOrderModel CreateAliOrder(string token, AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos, string remark)
        {
            return new OrdersUtils(token, AliTokenType.中国版ISV).CreateAliOrder(address, cargos, remark);
        }

        public AlibabaTradeCrossResult CreateAliOrder(string token, string customerid, AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos, string remark)
        {
            return new OrdersUtils(token, AliTokenType.中国版ISV).CreateAliOrder(customerid, address, cargos, remark);
        }

        /// <summary>
        /// Reads the order with the master account, not the purchase account, and retries once with
        /// a refreshed token on the auth message.
        /// </summary>
        public AlibabaOpenplatformTradeModelTradeInfo GetAliOrder(long accountid, long orderId)
        {
            var account = OpenAccountUtils.GetMasterAccount(accountid);
            var orderutils = new OrdersUtils(account.Token, account.AppKey, account.AppSecret);
            try
            {
                return orderutils.GetOrder(orderId);
            }
            catch (Exception exp)
            {
                if (exp.Message.Contains("Request need user authorized"))
                {
                    orderutils = new OrdersUtils(RefreshToken(account.AccountId), account.AppKey, account.AppSecret);
                    return orderutils.GetOrder(orderId);
                }
                else
                {
                    throw new Exception(exp.Message, exp);
                }
            }
        }

        /// <summary>
        /// Same master account and single auth retry as GetAliOrder. The empty starting list is
        /// always replaced by the call's result or left behind by an exception.
        /// </summary>
        public List<AlibabaLogisticsOpenPlatformLogisticsOrder> GetLogisticsInfo(long accountid, long orderId)
        {
            var account = OpenAccountUtils.GetMasterAccount(accountid);
            var logisticsutils = new LogisticsUtils(account.Token, account.AppKey, account.AppSecret);
            var lo = new List<AlibabaLogisticsOpenPlatformLogisticsOrder>();
            try
            {
                lo = logisticsutils.GetLogisticsInfos(orderId);
            }
            catch (Exception exp)
            {
                if (exp.Message.Contains("Request need user authorized"))
                {
                    logisticsutils = new LogisticsUtils(RefreshToken(account.AccountId), account.AppKey, account.AppSecret);
                    lo = logisticsutils.GetLogisticsInfos(orderId);
                }
                else
                {
                    throw new Exception(exp.Message, exp);
                }
            }
            return lo;

        }

        /// <summary>
        /// Limits a request to 10 orders: 10 IDs go through, 11 throw before any platform call.
        /// </summary>
        public string GetPayUrl(string token, List<long> orderIds)
        {
            if (orderIds.Count > 10)
            {
                throw new Exception("单次获取付款链接的订单不能超过10个。");
            }
            return new OrdersUtils(token, AliTokenType.中国版ISV).GetPayUrl(orderIds.ToArray());
        }

        public string GetCategoryName(string token, long cateId)
        {
            return new ProductsUtils(token).GetCategoryNameForId(cateId);
        }
        #endregion

        #region ERP 1688
        public ComAlibabaCbuLandingpageAccessInfoModelLpAuthTokenModel GetErp1688ActivityUserToken(string userToken)
        {
            return new ActivityUtils().GetErp1688ActivityAuthToken(userToken);
        }
        /// <summary>
        /// Same fixed token string as ImageSearch.
        /// </summary>
        public string GetSameProductsUrl(string imgurl)
        {
            return new ProductsUtils("YOUR_ALIBABA_ACCESS_TOKEN").GetSameProductsUrl(imgurl);
        }
        #endregion

        #region 分销平台

        /*
* 功能：获取分销平台采购商品
* 参数：查询类型
* 参数：搜索关键字
*/
        public List<GoodsListItem> GetFXPorductList(AlibabaEnums.FXQueryType queryType, string keyword, int pageIndex, int pageSize)
        {
            // All fenxiao searches use the token of the account from Get901Account. queryType
            // picks keyword search or the JXHY list, and both map items the same way.
            var goodslist = new List<GoodsListItem>();
            var fxutil = new FXProductsUtils(OpenAccountUtils.Get901Account().Token);
            if (queryType == AlibabaEnums.FXQueryType.关键字)
            {
                fxutil.GetProductList(keyword, pageIndex, pageSize).ForEach(p =>
                {
                    GoodsListItem item = new GoodsListItem()
                    {
                        GoodsName = p.getTitle(),
                        OutId = p.getItemId().ToString(),
                        ImgUrl = p.getImgUrl(),
                        MallId = 15,
                        IsSelf = false
                    };

                    // The price is the minimum, or the maximum if there is no minimum, in
                    // hundredths, so 1990 gives "19.90". Items with neither price are dropped, so
                    // a page can hold fewer than pageSize entries.
                    decimal? rmbprice = null;
                    if (p.getMinPrice() != null)
                    {
                        rmbprice = (decimal)p.getMinPrice().Value / 100;
                    }
                    else if (p.getMaxPrice() != null)
                    {
                        rmbprice = (decimal)p.getMaxPrice().Value / 100;
                    }
                    if (rmbprice != null)
                    {
                        item.RMBPrice = rmbprice.Value.ToString();
                        goodslist.Add(item);
                    }
                });
            }
            else
            {
                // Any queryType other than 关键字 takes this branch.
                fxutil.GetJXHYProductList(keyword, pageIndex, pageSize).ForEach(p =>
                {
                    GoodsListItem item = new GoodsListItem()
                    {
                        GoodsName = p.getTitle(),
                        OutId = p.getItemId().ToString(),
                        ImgUrl = p.getImgUrl(),
                        MallId = 15,
                        IsSelf = false
                    };

                    decimal? rmbprice = null;
                    if (p.getMinPrice() != null)
                    {
                        rmbprice = (decimal)p.getMinPrice().Value / 100;
                    }
                    else if (p.getMaxPrice() != null)
                    {
                        rmbprice = (decimal)p.getMaxPrice().Value / 100;
                    }
                    if (rmbprice != null)
                    {
                        item.RMBPrice = rmbprice.Value.ToString();
                        goodslist.Add(item);
                    }
                });
            }
            return goodslist;
        }

        #endregion

        #region aliprivate
        /// <summary>
        /// 获取橱窗联盟产品和精选货源产品混合单页数据
        /// </summary>
        public List<GoodsListItem> MergeProductList(string keyword, int pageIndex, int pageSize, long? cid)
        {
            // Both accounts are loaded up front, before the tasks start, on the calling thread.
            var rebate = OpenAccountUtils.GetRebateAccount();
            var defaultAccount = OpenAccountUtils.Get901Account();

            List<Task> tasks = new List<Task>();
            List<AlibabaCpsOpenOfferDTO> rebatelist = new List<AlibabaCpsOpenOfferDTO>();
            List<JxhyProductGetPageListQueryResult> yxlist = new List<JxhyProductGetPageListQueryResult>();
            // The rebate source is queried only for page 1. On later pages rebatelist stays empty,
            // so the JXHY branch below is always taken.
            if (pageIndex == 1)
            {
                tasks.Add(Task.Run(async () =>
                {
                    var alip4pUtils = new AliP4PUtils(rebate.Token);
                    rebatelist = alip4pUtils.GetProducts(pageIndex, pageSize, keyword, cid);
                }));
            }
            // The JXHY query runs on every page, in parallel with the rebate query on page 1.
            tasks.Add(Task.Run(async () =>
            {
                var fxutil = new FXProductsUtils(defaultAccount.Token);
                yxlist = fxutil.GetJXHYProductList(keyword, pageIndex, pageSize, cid);
            }));
            // Blocks until both queries finish. A failure in either surfaces as an
            // AggregateException.
            Task.WhenAll(tasks.ToArray()).Wait();
            var goodslist = new List<GoodsListItem>();
            // The page is not mixed item by item. If the rebate query returned at least 10 offers,
            // only those are returned; with 9, or with a null list, only the JXHY items are used.
            if (rebatelist?.Count >= 10)
            {
                // Rebate prices are converted with ToString as returned, without the division by
                // 100 used for JXHY items.
                rebatelist.ForEach(p =>
                {
                    goodslist.Add(new GoodsListItem()
                    {
                        GoodsName = p.getTitle(),
                        OutId = p.getOfferId().ToString(),
                        ImgUrl = p.getImgUrl(),
                        RMBPrice = p.getPrice().ToString(),
                        MallId = 15,
                        IsSelf = false
                    });
                });
                return goodslist;
            }
            else
            {
                // JXHY items follow the same min-then-max price rule as GetFXPorductList, and
                // unpriced items are dropped.
                yxlist.ForEach(p =>
                {
                    GoodsListItem item = new GoodsListItem()
                    {
                        GoodsName = p.getTitle(),
                        OutId = p.getItemId().ToString(),
                        ImgUrl = p.getImgUrl(),
                        MallId = 15,
                        IsSelf = false
                    };

                    decimal? rmbprice = null;
                    if (p.getMinPrice() != null)
                    {
                        rmbprice = (decimal)p.getMinPrice().Value / 100;
                    }
                    else if (p.getMaxPrice() != null)
                    {
                        rmbprice = (decimal)p.getMaxPrice().Value / 100;
                    }
                    if (rmbprice != null)
                    {
                        item.RMBPrice = rmbprice.Value.ToString();
                        goodslist.Add(item);
                    }
                });
                return goodslist;
            }

        }
        #endregion
    }
}
