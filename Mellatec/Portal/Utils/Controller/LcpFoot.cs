/*
 * Web control holding two public link targets with default values: an about-us link set to "#" and
 * a help page path.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mellatec.Web.UI.Pages;

namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:LcpFoot runat=server></{0}:LcpFoot>")]
    public partial class LcpFoot : WebControl
    {
        public string aboutUs = "#";
        public string helpPage = "/help.aspx";
    }
}
