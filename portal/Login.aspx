<%@ Page Language="C#" Inherits="Mellatec.Portal.Utils.PortalPage" %>
<script runat="server">
    protected string Result = "";

    // 提交时经后台接口登录；成功则把会话中的客户放入缓存并写会话 Cookie
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.HttpMethod != "POST")
            return;
        Mellatec.Api.Response.UserLoginGetResponse login;
        LoginForPelbeRex(Request.Form["LoginName"], Request.Form["Password"], out login);
        if (login.IsError)
        {
            Result = login.ErrMsg;
            return;
        }
        new Mellatec.Passport.Core.CustomerSessionManager().SetCache(Mellatec.Passport.Core.PassportServer.Instance.ApplicationId, login.SessionKey);
        Response.Cookies.Add(new HttpCookie(Mellatec.Passport.Client.PassportContext.SessionCookie, login.SessionKey.ToString()));
        Result = "登录成功";
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Login</title></head>
<body>
    <form method="post" action="Login.aspx">
        <input name="LoginName" /> <input name="Password" type="password" /> <button type="submit">Login</button>
    </form>
    <p id="result"><%= HttpUtility.HtmlEncode(Result) %></p>
</body>
</html>
