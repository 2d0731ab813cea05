/*
 * Defines API requests for user login (in a POST and a GET form), front category listing and a
 * front site's contact info. Each request derives from MellatecRequest and sets ApiName in its
 * constructor where it has one.
 */
namespace Mellatec.Api.Request
{
    /// <summary>
    /// 用户登录（POST）
    /// </summary>
    public class UserLoginRequest : MellatecRequest
    {
        public UserLoginRequest()
        {
            // Both login requests use the same ApiName, so only the request type tells them apart.
            ApiName = "api/UserLogin/";
        }

        public string Language { get; set; }
        public int WebsiteId { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// 用户登录（GET）
    /// </summary>
    public class UserLoginGetRequest : MellatecRequest
    {
        public UserLoginGetRequest()
        {
            ApiName = "api/UserLogin/";
        }

        /// <summary>
        /// Snake-case property names, unlike the POST form, so the two login requests serialize
        /// different field names.
        /// </summary>
        public string login_name { get; set; }
        public string password { get; set; }
        public string is_need_active { get; set; }
    }

    /// <summary>
    /// 前台商品类目
    /// </summary>
    public class FrontCategoriesListGetRequest : MellatecRequest
    {
        public string Language { get; set; }
        public int WebsiteId { get; set; }
    }
}

namespace Mellatec.Api.Request.Basic
{
    /// <summary>
    /// 前台网站的客服联系方式
    /// </summary>
    public class GetFrontSiteContactRequest : MellatecRequest
    {
        public GetFrontSiteContactRequest()
        {
            ApiName = "api/FrontSiteContact/";
        }

        public string Language { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// Selects the kind of contact wanted.
        /// </summary>
        public int TypeId { get; set; }
    }
}
