/*
 * Models a five-level address hierarchy running from country through region, province and city to
 * district. Each child stores its parent's key plus an optional navigation object to that parent.
 * Region links to its country by code, while the lower levels link by numeric id. Warehouse
 * flattens the whole chain into id and name pairs at every level and adds contact and role flags.
 */
using System;

namespace Mellatec.Api.Domain
{
    public class Country
    {
        public long CountryId { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
    }

    public class Region
    {
        public long RegionId { get; set; }
        public string RegionName { get; set; }
        /// <summary>
        /// Regions join to countries through CountryCode, not CountryId, so the code must match
        /// Country.CountryCode exactly.
        /// </summary>
        public string CountryCode { get; set; }
        public Country Country { get; set; }
    }

    public class Province
    {
        public long ProvinceId { get; set; }
        public long RegionId { get; set; }
        public string ProvinceName { get; set; }
        /// <summary>
        /// Navigation objects may be left null when only the id is loaded, so code should fall back
        /// to the id field.
        /// </summary>
        public Region Region { get; set; }
    }

    public class City
    {
        public long CityId { get; set; }
        public long ProvinceId { get; set; }
        public string CityName { get; set; }
        public Province Province { get; set; }
    }

    public class District
    {
        public long DistrictId { get; set; }
        public long CityId { get; set; }
        public string DistrictName { get; set; }
        public City City { get; set; }
    }

    public class Warehouse
    {
        public Guid UniqueId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public long WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        public string WarehouseName { get; set; }
        public string Postalcode { get; set; }
        public string Address { get; set; }
        public string Mobile { get; set; }
        public string Tel { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// These fields copy every level's id and name, so a warehouse can be shown without walking
        /// the hierarchy; they have to be kept consistent with the chain by whoever fills them.
        /// </summary>
        public long CityId { get; set; }
        public string CityName { get; set; }
        /// <summary>
        /// Country is given by code and name here with no country id, matching the way Region joins
        /// to Country.
        /// </summary>
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public long DistrictId { get; set; }
        public string DistrictName { get; set; }
        public long ProvinceId { get; set; }
        public string ProvinceName { get; set; }
        public long RegionId { get; set; }
        public string RegionName { get; set; }
        /// <summary>
        /// These three flags are nullable, so an unknown value (null) stays distinct from an
        /// explicit false.
        /// </summary>
        public bool? IsForTest { get; set; }
        public bool? IsNative { get; set; }
        public bool? IsAbroad { get; set; }
    }
}
