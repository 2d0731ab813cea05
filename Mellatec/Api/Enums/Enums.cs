namespace Mellatec.Api.Enums
{
    /// <summary>
    /// 公司类型（basic.Company2CompanyTypes.TypeId）
    /// </summary>
    public enum CompanyTypes
    {
        LOGISTICS_COMPANY = 1,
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
