namespace Mellatec.Web.UI.Pages
{
    /// <summary>
    /// 前台页面的基类
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
    }
}
