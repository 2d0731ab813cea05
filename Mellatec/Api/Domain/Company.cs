/*
 * Models a company as its id, names, sort order and payment mode, together with its aliases and
 * accounts. It also models the areas a logistics company covers, given as province, city and
 * district names. Companies of different kinds share this one shape.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Api.Domain
{
    public class Company
    {
        public long CompanyId { get; set; }
        public Guid UniqueId { get; set; }
        public string CompanyName { get; set; }
        public string AbbreviationName { get; set; }
        public string Introduce { get; set; }
        public long SortOrder { get; set; }
        public int PaymentModeId { get; set; }
        public string PaymentModeName { get; set; }
        /// <summary>
        /// Aliases starts empty, but Accounts is null until it is set, so readers must check
        /// Accounts for null.
        /// </summary>
        public List<CompanyAlias> Aliases { get; set; } = new List<CompanyAlias>();
        public List<CompanyAccount> Accounts { get; set; }
    }

    public class CompanyAlias
    {
        /// <summary>
        /// Each alias and account repeats its owner's CompanyId rather than holding a reference to
        /// the Company.
        /// </summary>
        public long CompanyId { get; set; }
        public string Alias { get; set; }
    }

    public class CompanyAccount
    {
        public long CompanyId { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
    }

    /// <summary>
    /// 物流公司覆盖区域
    /// </summary>
    public class CoverageArea
    {
        /// <summary>
        /// Coverage areas are keyed by a Guid and give place names, not the numeric ids of the
        /// geography types.
        /// </summary>
        public Guid UniqueId { get; set; }
        public string ProvinceName { get; set; }
        public string CityName { get; set; }
        public string DistrictName { get; set; }
    }
}
