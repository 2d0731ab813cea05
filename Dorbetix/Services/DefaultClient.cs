/*
 * Wraps the purchase-order endpoints. Each public method picks an HTTP method, a route and an
 * optional JSON body and hands them to Send. Send appends the credentials, makes the call
 * synchronously and parses the reply with BaseDto<T>.FromJson. Failures while sending or parsing
 * come back as a DTO whose Code is "503" and whose Message is the exception text, so callers check
 * Code instead of catching exceptions.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using Dorbetix.Services.DORNEVELDomain;
using Newtonsoft.Json;

namespace Dorbetix.Services
{
    /// <summary>
    /// Dorbetix 采购单接口的客户端：地址与 appKey/appSecret 取自 AppSettings DorbetixApiUrl、DorbetixAppKey、DorbetixAppSecret；
    /// 请求不通时应答的 Code 为 503
    /// </summary>
    public static class DefaultClient
    {
        public static PurchaseOrderDto CreatePurchaseOrder(PurchaseOrderInput input) => Send<PurchaseOrderDto>(HttpMethod.Post, "purchase-orders", input.ToJson());

        public static PreviewPurchaseOrderDto PreviewPurchaseOrder(PurchaseOrderInput input) => Send<PreviewPurchaseOrderDto>(HttpMethod.Post, "purchase-orders/preview", input.ToJson());

        /// <summary>
        /// force is written with bool.ToString, giving True or False. The route therefore already
        /// contains a query, and Send joins the credentials with &amp;.
        /// </summary>
        public static PurchaseOrderDto GetPurchaseOrder(string purchaseOrderId, bool force) => Send<PurchaseOrderDto>(HttpMethod.Get, $"purchase-orders/{purchaseOrderId}?force={force}", null);

        public static PurchaseOrderDto PayOrder(string purchaseOrderIds, string remark) => Send<PurchaseOrderDto>(HttpMethod.Post, $"purchase-orders/{purchaseOrderIds}/pay", new RemarkInput { Remark = remark }.ToJson());

        public static PurchaseOrderDto CancelOrder(string purchaseOrderIds, string remark) => Send<PurchaseOrderDto>(HttpMethod.Post, $"purchase-orders/{purchaseOrderIds}/cancel", new RemarkInput { Remark = remark }.ToJson());

        private static T Send<T>(HttpMethod method, string route, string body) where T : BaseDto<T>, new()
        {
            // Example: purchase-orders/5?force=True gets &appKey=..., while purchase-orders gets
            // ?appKey=.... DorbetixApiUrl has no fallback, so if it is missing the URL is
            // relative, and sending it raises InvalidOperationException, which the catch below
            // handles.
            var url = ConfigurationManager.AppSettings["DorbetixApiUrl"] + route + (route.Contains("?") ? "&" : "?")
                + "appKey=" + Uri.EscapeDataString(ConfigurationManager.AppSettings["DorbetixAppKey"] ?? "") + "&appSecret=" + Uri.EscapeDataString(ConfigurationManager.AppSettings["DorbetixAppSecret"] ?? "");
            try
            {
                using (var http = new HttpClient())
                using (var request = new HttpRequestMessage(method, url) { Content = body == null ? null : new StringContent(body, Encoding.UTF8, "application/json") })
                    return BaseDto<T>.FromJson(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            }
            catch (Exception e) when (e is AggregateException || e is HttpRequestException || e is UriFormatException || e is InvalidOperationException || e is JsonException)
            {
                return new T { Code = "503", Message = e.Message };
            }
        }
    }
}
