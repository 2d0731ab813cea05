/*
 * Renders the storefront's top navigation bar: a category dropdown loaded from the category API,
 * then a row of menu links whose labels are translated into the request's language. Which links
 * appear depends on the site country from the app key settings, and the link matching the Curr
 * property gets the curr CSS class. Language, translator and site settings are captured in field
 * initializers when the control is created, so Curr must be set before Render runs. If the
 * category call fails or returns nothing, the error is logged and the menu links still render.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mellatec.Api.Domain;
using Mellatec.Api.Request;
using Mellatec.Api.Response;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;

namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:TopNavigation runat=server></{0}:TopNavigation>")]
    public partial class TopNavigation : WebControl
    {
        string path = PathHelper.GetPelbeRexPath();

        /// <summary>
        /// Shared translation engine; GetText looks up each label through it with the language
        /// below.
        /// </summary>
        Translator trans = Translator.Engine;

        /// <summary>
        /// Language read when the control is created. Every label is translated into it, and it is
        /// also sent with the category request.
        /// </summary>
        string language = LanguageFilter.GetLanguage();

        /// <summary>
        /// Site settings for the current app key: Country gates several menu items, and AppKey and
        /// WebsiteId go into the category request.
        /// </summary>
        FrontWebsite app = AppKeyHelper.GetAppKey();

        /// <summary>
        /// 当前选项卡
        /// </summary>
        private NavCurr curr = NavCurr.不选择;
        /// <summary>
        /// Tab to highlight; it must be set before Render to have any effect. The value 首页 also
        /// makes the category list visible without hovering.
        /// </summary>
        public NavCurr Curr
        {
            get { return curr; }
            set { curr = value; }
        }

        /// <summary>
        /// Writes the bar in one call, so the category API request runs during rendering on every
        /// render.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(GetMenuTop());
        }

        /// <summary>
        /// Translates a label key into this control's language using the shared engine.
        /// </summary>
        private string GetText(string key)
        {
            return trans.GetText(key, this.language);
        }

        #region 顶部菜单
        private string GetMenuTop()
        {
            // The local named app holds the translated App-download label and hides the app field,
            // which is why the country checks below use this.app.
            string home = GetText("首页"),
                   go = GetText("代购"),
                   store = GetText("店铺"),
                   recommend = GetText("商品推荐"),
                   guide = GetText("新手引导"),
                   food = GetText("Galrenex Food"),
                   express = GetText("国际快递"),
                   cExpress = GetText("国内快递"),
                   app = GetText("App下载"),
                   hot = GetText("热销榜"),
                   recharge = GetText("话费充值"),
                   mall = GetText("Galrenex Mall");

            StringBuilder sb = new StringBuilder();
            // Attribute text inserted into the matching link, while other links get an empty
            // string. This local hides the curr field, so the comparisons go through the Curr
            // property.
            string curr = "class=\"curr\"";
            sb.Append("<div class='nav-bk clear'><div class='main-width'>");

            // note:获取所有商品类目列表
            //直接拼接静态HTML
            sb.Append(GetCategoriesHtml());

            // Menu order: Mall, Food, Recommend, Hot list, international express, domestic
            // express, Recharge, App download.
            sb.Append("<ul class='nav'>");
            //Galrenex Mall
            sb.AppendFormat(@"<li>
                                    <a {1} href='/GalrenexMoreOtherProducts.aspx'>{0}
                                        <em></em>
                                    </a>
                                </li>", mall, Curr == NavCurr.GalrenexMall ? curr : "");

            //Galrenex Food
            if (this.app.Country == "KH")
            {   
                // Food, the hot list and both courier items are added only when the site country
                // is KH. On any other site the bar holds only Mall, Recommend, Recharge and App
                // download.
                sb.AppendFormat(@"<li>
                                                    <a {1} href='/Gourmet.aspx'>{0} <em></em></a> 
                                                </li>", food, Curr == NavCurr.GalrenexFood ? curr : "");
            }

            //推荐
            sb.AppendFormat(@"<li>
                                    <p class='p-new'></p>
                                    <a {1} href='/MoreOtherProducts.aspx'>{0} <em></em></a> 
                                </li>", recommend, Curr == NavCurr.商品推荐 ? curr : "");

            //hot
            if (this.app.Country == "KH")
            {
            
                sb.AppendFormat(@"<li>
                                                    <a {1} href='/HotProducts.aspx'>{0} <em></em></a> 
                                                </li>", hot, Curr == NavCurr.实时销量榜 ? curr : "");
            }

            //国际快递
            if (this.app.Country == "KH")
            {
                sb.AppendFormat(@"<li>
                                      <a {1} href='/cart/ChooseTransport.aspx'>{0}<em></em></a>
                                </li>", express, Curr == NavCurr.转运包裹 ? curr : "");

                //国内快递
                sb.AppendFormat(@"<li>
                                      <a {1} href='/TransportGuide.aspx'>{0}<em></em></a>
                                </li>", cExpress, Curr == NavCurr.国内快递 ? curr : "");
            }
       

            //话费充值
            sb.AppendFormat(@"<li>
                                                  <a {1} href='/Recharge.aspx'>{0}<em></em></a>
                                            </li>", recharge, Curr == NavCurr.话费充值 ? curr : "");
            //app下载
            sb.AppendFormat(@"<li><a {1} href='/AppDownload.aspx'>{0}
                                        <em></em>
                                      </a>
                               </li>", app, Curr == NavCurr.App下载 ? curr : "");

            // Closes the list and both wrapper divs that were opened before the category block.
            sb.Append(@"</ul>
                       </div>
                   </div>");

            return sb.ToString();
        }
        #endregion

        #region 获取全部类目

        /// <summary>
        /// Fetches the category list from the category API and builds the all-categories dropdown
        /// with one item per top-level category. It returns an empty string, after logging, when
        /// the response is an error or has no categories. An exception is logged, and whatever
        /// markup was built before it is returned.
        /// </summary>
        private string GetCategoriesHtml()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                #region 获取所有商品类目列表
                FrontCategoriesListGetRequest request = new FrontCategoriesListGetRequest();
                request.ApiName = "api/Categories/";
                request.App_Key = app.AppKey;
                // A new unique id is generated for each request.
                request.UniqueId = Guid.NewGuid();
                request.Language = language;
                request.WebsiteId = this.app.WebsiteId;

                FrontCategoriesListGetResponse response = ApiClient.DefaultApiClient.DoGet<FrontCategoriesListGetResponse, FrontCategoriesListGetRequest>(request, ApiType.Category);
                if (response.IsError)
                {
                    Trace.ServerSide.Instance.Info("加载前台类目发生错误！", response.ErrMsg);
                    return "";
                }
                else
                {
                    if (response.Categories == null || response.Categories.Count == 0)
                    {
                        Trace.ServerSide.Instance.Info("加载前台类目发生错误！", response.ErrMsg);
                        return "";
                    }
                    else
                    {
                        List<FrontCategory> CategoryList = response.Categories;
                        #region 构建类目HTML代码

                        //返回HTML拼接       
                        string style = string.Empty;



                        // On every tab except the home tab the list starts hidden, and a jQuery
                        // hover handler shows it while the pointer is over the category block. On
                        // the home tab it is always visible and no script is emitted.
                        if (Curr != NavCurr.首页)
                        {
                            style = "style='display:none;'";

                            sb.Append(@"<script type='text/javascript'>
                                   $(function(){
                                        $('.nav-cat').hover(function(){
                                            $('.cat-list').show();
                                        },function(){
                                            $('.cat-list').hide();
                                        })
                                    }) 
                               </script>");
                        }

                        //左侧类目
                        sb.Append("<div class='nav-cat'>");
                        sb.AppendFormat("<a class='cat-title'>{0}</a>", GetText("全部类目"));
                        sb.AppendFormat("<ul class='cat-list' {0}>", style);

                        #region 一级菜单

                        for (int i = 0; i < CategoryList.Count; i++)//一级菜单
                        {
                            FrontCategory item = CategoryList[i];
                            // Both cid and pid carry the same category id. The name passes through
                            // GetStringByLength with a length of 15, and HasChildren is written
                            // into data-children in its string form.
                            sb.AppendFormat(@"<li data-val='{0}' data-children='{3}'>
                                        <a href='/MoreOtherProducts.aspx?cid={0}&pid={0}'>
                                            <img src='{2}'>
                                            {1}
                                        </a>
                                        <em>></em>
                                      </li>",
                                         item.CategoryId,
                                         PageHelper.GetStringByLength(item.CategoryName, 15),
                                         item.PicUrl,
                                         item.HasChildren
                                         );
                        }
                        sb.Append("</ul>");
                        // Empty container for child categories; nothing is added to it here.
                        sb.Append("<div class='cat-child'></div>");
                        #endregion

                        sb.Append("</div>");
                        #endregion
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                Trace.ServerSide.Instance.Info("加载前台类目发生错误！", ex);
            }

            return sb.ToString();
        }

       
        #endregion
    }

    /// <summary>
    /// 当前导航
    /// </summary>
    public enum NavCurr
    {
        /// <summary>
        /// Values are compared only for equality in this code, so the gaps between them carry no
        /// meaning here.
        /// </summary>
        首页 = 1,
        代购 = 5,
        热门店铺 = 10,
        新手引导 = 15,
        商品推荐 = 20,
        App下载 = 25,
        转运包裹 = 30,
        国内快递 = 32,
        GalrenexFood = 35,
        实时销量榜 =40,
        话费充值 = 45,
        GalrenexMall = 50,

        /// <summary>
        /// Default for Curr. It matches no menu item, so nothing is highlighted, and because it is
        /// not 首页 the category list stays hidden until hovered. 代购, 热门店铺 and 新手引导 likewise match no
        /// item in this control.
        /// </summary>
        不选择 = 51
    }
}
