/*
 * Reads the signed-in customer's session key and sends it to the shopping-cart API to get the item
 * count, and shortens display text. ApiHelper passes its calls straight to DefaultApiClient.
 */
using System.Web;
using Mellatec.Passport.Client;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.Model.Enums;

namespace Mellatec.Portal.Utils
{
    /// <summary>
    /// 页面用到的登录信息、购物车数量与文字截取
    /// </summary>
    public static class PageHelper
    {
        /// <summary>
        /// 客户登录的认证类型（015 的 AuthType）
        /// </summary>
        public const string Customer = "Customer";

        /// <summary>
        /// 当前客户的会话号
        /// </summary>
        public static string GetSKey() => PassportContext.Current.User.SessionKey.ToString();

        /// <summary>
        /// 购物车中的商品数（购物车接口）；useCache 时同一请求只问一次
        /// </summary>
        public static int GetCartCount(bool useCache = true)
        {
            // HttpContext.Items lasts for one request, so a cached count is reused only within
            // that request. useCache false always calls the API and replaces the cached value.
            var items = HttpContext.Current.Items;
            if (!useCache || !(items["CartCount"] is int count))
                items["CartCount"] = count = DefaultApiClient.DoGetResult<int>("api/ShoppingCartCount/", GetSKey(), Customer, ApiType.PelbeRexShopCartApi);
            return count;
        }

        /// <summary>
        /// 超过长度时截断并加省略号
        /// </summary>
        public static string GetStringByLength(string text, int length)
        {
            // For example, "abcdef" with length 4 gives "abcd...". The result can therefore be
            // three characters longer than length. Null is returned as null.
            return text == null || text.Length <= length ? text : text.Substring(0, length) + "...";
        }
    }

    /// <summary>
    /// 取后台接口的结果
    /// </summary>
    public static class ApiHelper
    {
        public static T GetResult<T>(string path, string sKey, string authType, ApiType apiType) => DefaultApiClient.DoGetResult<T>(path, sKey, authType, apiType);

        public static T GetResult<T>(string path, ApiType apiType) => DefaultApiClient.DoGetResult<T>(path, apiType);
    }
}
