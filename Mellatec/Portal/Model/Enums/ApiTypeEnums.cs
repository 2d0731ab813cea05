namespace Mellatec.Portal.Model.Enums
{
    /// <summary>
    /// Api地址类型 - SA化
    /// </summary>
    public enum ApiType
    {
        /// <summary>
        /// Numbers 12–14 are unassigned. Each value matches its ApiRootInfo counterpart, so Images
        /// = 15 pairs with ImagesApiRoot = 15.
        /// </summary>
        User = 1,
        Bank = 2,
        Share = 3,
        Futures = 4,
        Basic = 5,
        ShopCart = 6,
        Orders = 7,
        Item = 8,
        Articles = 9,
        GrabGoods = 10,
        ShopFrontend = 11,
        Images = 15,
        AmazonProducts = 16,
        AmazonUser = 17,
        AppActivity = 18,
        Sellers = 19,
        Auth = 20,
        // 旧名称（调用方所用）
        UserApi = User,
        BankApi = Bank,
        ShareApi = Share,
        FuturesApi = Futures,
        BasicDataApi = Basic,
        PelbeRexShopCartApi = ShopCart,
        PelbeRexOrdersApi = Orders,
        PelbeRexItemApi = Item,
        PelbeRexArticlesApi = Articles,
        GrabGoodsApi = GrabGoods,
        ShopFrontendApi = ShopFrontend,
        ImagesApi = Images,
        AmazonProductsApi = AmazonProducts,
        AmazonUserApi = AmazonUser,
        AppActivityApi = AppActivity,
        SellersApi = Sellers,
        AuthApi = Auth,
        /// <summary>
        /// These unrelated names map onto User, Basic and Item. Changing a primary value moves
        /// every alias with it.
        /// </summary>
        Portal = User,
        Customer = User,
        Post = User,
        PelbeRex = User,
        GatewayApi = Basic,
        Category = Item
    }

    /// <summary>
    /// Api地址Root信息 - SA化
    /// </summary>
    public enum ApiRootInfo
    {
        /// <summary>
        /// Keep these numbers in step with ApiType.
        /// </summary>
        UserApiRoot = 1,

        BankApiRoot = 2,

        ShareApiRoot = 3,

        FuturesApiRoot = 4,

        BasicDataApiRoot = 5,

        PelbeRexShopCartApiRoot = 6,

        PelbeRexOrdersApiRoot = 7,

        PelbeRexItemApiRoot = 8,

        PelbeRexArticlesApiRoot = 9,

        GrabGoodsApiRoot = 10,

        ShopFrontendApiRoot = 11,

        ImagesApiRoot = 15,

        AmazonProductsApiRoot = 16,

        AmazonUserApiRoot = 17,

        AppActivityApiRoot = 18,

        SellersApiRoot = 19,

        AuthApiRoot = 20
    }
    /// <summary>
    /// App is an alias of Post, which is 0 and therefore the default.
    /// </summary>
    public enum AccessType
    {
        Post=0,
        Put=1,
        App = Post
    }
    public enum PelbeRexUserMenuEnums
    {
        /// <summary>
        /// 默认
        /// </summary>
        不选择 = 0,
        /// <summary>
        /// 所有订单
        /// </summary>
        所有订单 = 1,
        /// <summary>
        /// 代购订单
        /// </summary>
        代购订单 = 2,
        /// <summary>
        /// 代付订单
        /// </summary>
        代付订单 = 3,
        /// <summary>
        /// 代运订单
        /// </summary>
        代运订单 = 4,
        /// <summary>
        /// 购物车
        /// </summary>
        购物车 = 5,
        /// <summary>
        /// 外卖订单
        /// </summary>
        外卖订单 = 10,

        /// <summary>
        /// 充值提现
        /// </summary>
        充值提现 = 50,
        /// <summary>
        /// 收支明细
        /// </summary>
        收支明细 = 51,
        /// <summary>
        /// 我的银行卡
        /// </summary>
        我的银行卡 = 52,
        /// <summary>
        /// 我的优惠券
        /// </summary>
        我的优惠券 = 53,
        /// <summary>
        /// 用户中心
        /// </summary>
        用户中心 = 95,

        /// <summary>
        /// 会员等级
        /// </summary>
        会员等级 = 96,
        /// <summary>
        /// 个人资料
        /// </summary>
        个人资料 = 100,
        /// <summary>
        /// 安全设置
        /// </summary>
        安全设置 = 101,
        /// <summary>
        /// 地址管理
        /// </summary>
        地址管理 = 102,
        /// <summary>
        /// 消息中心
        /// </summary>
        消息中心 = 103,
        /// <summary>
        /// 退换货记录
        /// </summary>
        退换货记录 = 201,
        /// <summary>
        /// 售后咨询
        /// </summary>
        售后咨询 = 202,
        /// <summary>
        /// 投诉建议
        /// </summary>
        投诉建议 = 203,
        /// <summary>
        ///  我的箱子
        /// </summary>
        我的箱子 = 300,
        /// <summary>
        /// 乐达配送
        /// </summary>
        乐达配送 = 301,

        消息通知 = 400,
        /// <summary>
        /// 售后服务
        /// </summary>
        售后服务 = 500,
        /// <summary>
        /// 收藏夹
        /// </summary>
        收藏夹 = 600,
        /// <summary>
        /// 转运包裹
        /// </summary>
        转运包裹 = 700,
        /// <summary>
        /// 收货地址
        /// </summary>
        收货地址 = 800,
        /// <summary>
        /// 设置提货仓
        /// </summary>
        设置提货仓 = 850,
        /// <summary>
        /// 我的评论
        /// </summary>
        我的评论 = 900,
        分享LODA = 1000,
        // 旧名称（调用方所用）
        我的订单 = 所有订单,
        我的评价 = 我的评论,
        我的包裹 = 转运包裹,
        我的地址 = 收货地址,
        我的收藏 = 收藏夹,
        资金明细 = 收支明细,
        我的银行账户 = 我的银行卡,
        优惠券 = 我的优惠券,
        邀请好友 = 分享LODA,
        个人信息 = 个人资料

    }
    public enum PelbeRexHelpCenterMenuEnums
    {
        /// <summary>
        /// These values are not in declaration order: 提现 is listed third but holds 1160272.
        /// </summary>
        代购基本费用 = 1160253,
        充值= 1160254,
        提现 = 1160272,
        挑选商品=1160255,
        提交代购订单=1160256,
        支付货款=1160257,
        支付运费=1160258,

        重量体积计算规则=1160259,
        运输费用参照表=1160260,
        验货与重新包装=1160261,

        运单查询=1160262,

        登录注册=1160263,
        密码管理=1160264,
        收货地址管理=1160265,

        收货=1160266,
        退换货=1160267,

        隐私声明=1160268,
        代购其他问题=1160269,
        公司简介=1160270,
        联系我们 =1160271,
        // 旧名称（调用方所用）
        运费费用参照表 = 运输费用参照表,
        其他问题 = 代购其他问题
    }
}
