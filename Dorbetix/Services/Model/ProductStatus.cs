/*
 * Product states pinned to explicit numbers, Deleted 0 through OnShow 3.
 */
namespace Dorbetix.Services.Model
{
    public enum ProductStatus
    {
        Deleted = 0,
        Offline = 1,
        OnSale = 2,
        OnShow = 3
    }
}
