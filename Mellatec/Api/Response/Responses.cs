/*
 * Defines API response types derived from MellatecResponse for login, notification count,
 * categories, search keys, site contacts and basic dictionaries. Several responses add nothing and
 * carry only the base fields.
 */
using System.Collections.Generic;
using Mellatec.Api.Domain;

namespace Mellatec.Api.Response
{
    public class UserLoginGetResponse : MellatecResponse
    {
        /// <summary>
        /// 登录后的会话
        /// </summary>
        public System.Guid SessionKey { get; set; }
    }

    /// <summary>
    /// 未读消息数
    /// </summary>
    public class CustomerNotificationResponse : MellatecResponse
    {
        /// <summary>
        /// Holds the count described above despite its name.
        /// </summary>
        public int ReadCount { get; set; }
    }

    public class FrontCategoriesListGetResponse : MellatecResponse
    {
        public List<FrontCategory> Categories { get; set; }
    }

    /// <summary>
    /// These responses declare no fields of their own and return only what MellatecResponse holds.
    /// </summary>
    public class UserUpdateResponse : MellatecResponse
    {
    }

    public class ArticleGetResponse : MellatecResponse
    {
    }

    public class ArticlesListGetResponse : MellatecResponse
    {
    }

    public class ArticleCataLoguesGetResponse : MellatecResponse
    {
    }
}

namespace Mellatec.Api.Response.Items
{
    /// <summary>
    /// 热门搜索词
    /// </summary>
    public class SearchKeysGetResponse : MellatecResponse
    {
        /// <summary>
        /// Each key is a pair of Key and Value strings.
        /// </summary>
        public List<SearchKey> Keys { get; set; }
    }

    public class SearchKey
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

namespace Mellatec.Api.Response.Basic
{
    /// <summary>
    /// 客服联系方式：部门及其号码
    /// </summary>
    public class GetFrontSiteContactResponse : MellatecResponse
    {
        /// <summary>
        /// A property named List, holding one entry per department.
        /// </summary>
        public List<FrontSiteContact> List { get; set; }
    }

    public class FrontSiteContact
    {
        public string OrganizationName { get; set; }
        public List<FrontSiteContactInfo> InfoList { get; set; }
    }

    public class FrontSiteContactInfo
    {
        /// <summary>
        /// A contact number or account for the department.
        /// </summary>
        public string AccountNo { get; set; }
    }

    public class BasicDictionaryResponse : MellatecResponse
    {
        public List<BasicDictionary> BasicDictionaryList { get; set; }
    }

    public class BasicDictionary
    {
        public string Desc { get; set; }
    }
}
