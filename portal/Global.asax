<%@ Application Language="C#" %>
<script runat="server">
    // 与服务端程序一样在容器中注册站点所用的服务：缓存与消息模板
    void Application_Start(object sender, EventArgs e)
    {
        Mellatec.Kernel.AddService<Mellatec.Server.Services.Contracts.ICenterCacheService, Mellatec.Server.Services.CenterCacheService>();
        Mellatec.Kernel.AddService<Mellatec.Cache.Contracts.ICacheService, Mellatec.Server.Services.CacheService>();
        Mellatec.Localization.Services.Register.ServiceRegister.Do();
    }
</script>
