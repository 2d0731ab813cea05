/*
 * Gives each back-end API root address its own property, read straight from AppSettings under a
 * key equal to the property name. ApiConfig.GetConfig hands out a fresh ApiConfigInfo that holds
 * no state, so every property access goes back to the configuration.
 */
using System.Configuration;

namespace Mellatec.Configuration.Api
{
    /// <summary>
    /// 后台各接口的根地址（AppSettings 中同名的键，以 / 结尾）
    /// </summary>
    public static class ApiConfig
    {
        public static ApiConfigInfo GetConfig() => new ApiConfigInfo();
    }

    public class ApiConfigInfo
    {
        /// <summary>
        /// The key is looked up on every call with no caching, and a key missing from AppSettings
        /// comes back as null. nameof ties each key to its property's name, so renaming a property
        /// changes the key it reads.
        /// </summary>
        private static string Root(string name) => ConfigurationManager.AppSettings[name];

        public string UserApiRoot => Root(nameof(UserApiRoot));
        public string BankApiRoot => Root(nameof(BankApiRoot));
        public string ShareApiRoot => Root(nameof(ShareApiRoot));
        public string BasicDataApiRoot => Root(nameof(BasicDataApiRoot));
        public string FuturesApiRoot => Root(nameof(FuturesApiRoot));
        public string PelbeRexShopCartApiRoot => Root(nameof(PelbeRexShopCartApiRoot));
        public string PelbeRexOrdersApiRoot => Root(nameof(PelbeRexOrdersApiRoot));
        public string PelbeRexItemApiRoot => Root(nameof(PelbeRexItemApiRoot));
        public string PelbeRexArticlesApiRoot => Root(nameof(PelbeRexArticlesApiRoot));
        public string GrabGoodsApiRoot => Root(nameof(GrabGoodsApiRoot));
        public string ShopFrontendApiRoot => Root(nameof(ShopFrontendApiRoot));
        public string ImagesApiRoot => Root(nameof(ImagesApiRoot));
        public string AmazonProductsApiRoot => Root(nameof(AmazonProductsApiRoot));
        public string AmazonUserApiRoot => Root(nameof(AmazonUserApiRoot));
        public string AppActivityApiRoot => Root(nameof(AppActivityApiRoot));
        public string SellersApiRoot => Root(nameof(SellersApiRoot));
        public string AuthApiRoot => Root(nameof(AuthApiRoot));
    }
}
