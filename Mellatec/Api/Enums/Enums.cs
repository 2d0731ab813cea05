/*
 * Defines the code values for company types, rate types, exchange rate levels and directions,
 * product sources, order sync malls, goods list sorting and 1688 distribution query modes. Most
 * start at 1, so 0 is not a valid value of those; GoodsListSortType and FXQueryType start at 0.
 * Values follow declaration order, so inserting a member in the middle renumbers every later one.
 */
namespace Mellatec.Api.Enums
{
    /// <summary>
    /// 公司类型（basic.Company2CompanyTypes.TypeId）
    /// </summary>
    public enum CompanyTypes
    {
        LOGISTICS_COMPANY = 1,
        /// <summary>
        /// Takes 2, one more than LOGISTICS_COMPANY.
        /// </summary>
        BANK
    }

    /// <summary>
    /// 费率类型
    /// </summary>
    public enum RateTypes
    {
        RETAILRATE = 1
    }

    /// <summary>
    /// 汇率级别
    /// </summary>
    public enum ExchangeRateLevels
    {
        CustomRate = 1
    }

    /// <summary>
    /// 汇率方向
    /// </summary>
    public enum ExchangeDirections
    {
        ToOverseas = 1
    }
}

namespace Mellatec.Api.Enums
{
    /// <summary>
    /// 商品来源
    /// </summary>
    public enum ProductSourceEnums
    {
        TaoBao = 1,
        /// <summary>
        /// Counts on from TaoBao = 1: TMALL2 is 2, _1688 is 7, JD is 9 and Tops is 25. Stored
        /// values depend on this order, so new members belong at the end.
        /// </summary>
        TMALL2,
        NewTaoBao,
        TaoTmallApi,
        Taoer,
        AliBaba1688Item,
        _1688,
        _35,
        JD,
        DangDang,
        Amazon,
        YiCaiShow,
        YiShangQianXian,
        Ruyibaoonline,
        RuyibaoonlineAlibaba,
        B2CBigc,
        B2CCentral,
        KARMART,
        Konvy,
        LAZADA,
        looksi,
        PowerBuy,
        LannaSho,
        StreetSoho,
        Tops
    }

    /// <summary>
    /// 同步订单的商城
    /// </summary>
    public enum MallTypeToSyncEnum
    {
        淘宝 = 1,
        /// <summary>
        /// Takes 2.
        /// </summary>
        阿里
    }

    /// <summary>
    /// 商品列表的排序（两套名称指同一排序）
    /// </summary>
    public enum GoodsListSortType
    {
        /// <summary>
        /// Default is 0, and the four real sorts take 1 to 4.
        /// </summary>
        Default,
        PriceAsc,
        PriceDesc,
        SaleQtyAsc,
        SaleQtyDesc,
        /// <summary>
        /// 按月销量升序
        /// </summary>
        Asc = SaleQtyAsc,
        /// <summary>
        /// Each alias shares its value with the named sort, so SALE_QTY_DESC == SaleQtyDesc == Desc
        /// == 4. Enum.ToString on such a value may return any of its names, so code should compare
        /// values rather than names.
        /// </summary>
        Desc = SaleQtyDesc,
        RMB_PRICE_ASC = PriceAsc,
        RMB_PRICE_DESC = PriceDesc,
        SALE_QTY_ASC = SaleQtyAsc,
        SALE_QTY_DESC = SaleQtyDesc
    }

    public class AlibabaEnums
    {
        /// <summary>
        /// 分销商品的查询方式
        /// </summary>
        public enum FXQueryType
        {
            /// <summary>
            /// Starts at 0, unlike most enums here.
            /// </summary>
            关键字,
            精选货源
        }
    }
}
