<%@ Page Language="C#" Inherits="Mellatec.Portal.Utils.PortalPage" %>
<%@ Register TagPrefix="m" Namespace="Mellatec.Portal.Utils.Controller" Assembly="Mellatec" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mellatec</title>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" runat="server" />
    <meta name="viewport" content="width=device-width, initial-scale=1" runat="server" />
</head>
<body>
    <form runat="server">
        <m:PelbeRexHead runat="server" />
        <m:LcpHead runat="server" />
        <m:TopNavigation runat="server" />
        <m:UserMenu runat="server" />
        <m:PelbeRexUserMenu runat="server" />
        <m:PelbeRexHelpCenterMenu runat="server" />
        <m:MenuControl runat="server" />
        <m:ProgressBarControl runat="server" Curr="提交订单" />
        <m:PelbeRexUserPanel runat="server" ShowLink="true" />
        <m:LcpFoot runat="server" />
        <m:PelbeRexFoot runat="server" IsGetStyle="true" />
    </form>
</body>
</html>
