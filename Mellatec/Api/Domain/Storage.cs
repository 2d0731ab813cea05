/*
 * Models a warehouse's storage layout as a four-level chain from storage to zone, aisle and
 * location. Each level points to its parent by id, and the basic service lists each level by its
 * parent's id.
 */
namespace Mellatec.Api.Domain
{
    public class Storage
    {
        public long StorageId { get; set; }
        /// <summary>
        /// An int here, while Warehouse.WarehouseId is a long, so passing one to the other needs a
        /// cast.
        /// </summary>
        public int WareHouseId { get; set; }
        public string StorageName { get; set; }
        public string StorageCode { get; set; }
    }

    public class StorageZone
    {
        public long ZoneId { get; set; }
        public long StorageId { get; set; }
        public string ZoneName { get; set; }
        public string ZoneCode { get; set; }
    }

    public class StorageAisles
    {
        public long AisleId { get; set; }
        public long ZoneId { get; set; }
        public string AisleName { get; set; }
        public string AisleCode { get; set; }
    }

    public class StorageLocation
    {
        public long LocationId { get; set; }
        /// <summary>
        /// FloorId refers to a floor level that no type here models; AisleId is the parent key.
        /// </summary>
        public long FloorId { get; set; }
        public long AisleId { get; set; }
        public string LocationName { get; set; }
        public string LocationCode { get; set; }
    }
}
