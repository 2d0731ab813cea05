/*
 * Both fields are nullable; this is not the Items namespace LadderPrice.
 */
namespace Mellatec.Api.Domain
{
    /// <summary>
    /// 接口给出的阶梯价：起批量与单价
    /// </summary>
    public class LadderPrice
    {
        public int? CountStart { get; set; }
        public decimal? Price { get; set; }
    }
}
