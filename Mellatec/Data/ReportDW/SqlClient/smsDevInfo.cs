/*
 * Entity Framework entity mapped to the ReportDwModel type smsDevInfo, keyed by the Guid ID. Four
 * strings (SCode, IMSI, ICCID, SIMNum) and the CreateDate and UpdateDate times are required, and
 * the factory sets exactly these. The remaining columns are optional: nullable byte, long, int,
 * decimal, Guid and DateTime values, and strings that accept null. They stay null until set. Every
 * setter brackets its field write with ReportPropertyChanging and ReportPropertyChanged so an
 * attached ObjectContext records the change, and only the ID setter skips unchanged values.
 * Instances serialise as binary or through DataContractSerializer with reference preservation.
 */
namespace Mellatec.Data.ReportDW.SqlClient
{
    using System;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="smsDevInfo")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class smsDevInfo : EntityObject
    {

        #region 工厂方法
    
        /// <summary>
        /// 创建一个新的smsDevInfo对象。
        /// </summary>
        /// <param name="id">属性Id的初始值。</param>
        /// <param name="sCode">属性SCode的初始值。</param>
        /// <param name="iMSI">属性IMSI的初始值。</param>
        /// <param name="iCCID">属性ICCID的初始值。</param>
        /// <param name="sIMNum">属性SIMNum的初始值。</param>
        /// <param name="createDate">属性CreateDate的初始值。</param>
        /// <param name="updateDate">属性UpdateDate的初始值。</param>
        public static smsDevInfo CreatesmsDevInfo(global::System.Guid id, global::System.String sCode, global::System.String iMSI, global::System.String iCCID, global::System.String sIMNum, global::System.DateTime createDate, global::System.DateTime updateDate)
        {
            // Only non-nullable properties are parameters here. Optional ones such as OperatorId,
            // MonthlyRent or ParentId stay null on the returned object until assigned.
            smsDevInfo smsDevInfo = new smsDevInfo();
            // The key is assigned first. The object is detached, so the key guard and
            // notifications have no tracker to inform yet.
            smsDevInfo.ID = id;
            // SCode, IMSI, ICCID and SIMNum each reject null with a ConstraintException, so one
            // null argument stops the factory and no object is returned.
            smsDevInfo.SCode = sCode;
            smsDevInfo.IMSI = iMSI;
            smsDevInfo.ICCID = iCCID;
            smsDevInfo.SIMNum = sIMNum;
            // The two dates are stored as given. The factory does not compare them or fill either
            // from the clock.
            smsDevInfo.CreateDate = createDate;
            smsDevInfo.UpdateDate = updateDate;
            return smsDevInfo;
        }

        #endregion
        #region 原始值属性
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Guid ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // Assigning the current ID raises no events. A different ID on an attached entity
                // that is not in the Added state is refused by the change tracker inside
                // ReportPropertyChanging.
                if (_ID != value)
                {
                    // The tracker captures the original value in this call and the new one in
                    // ReportPropertyChanged, so the field write must stay between them.
                    ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value, "ID");
                    ReportPropertyChanged("ID");
                }
            }
        }
        /// <summary>
        /// Key backing field. Writing it directly skips the guard and change tracking.
        /// </summary>
        private global::System.Guid _ID;
        /// <summary>
        /// Backing field for SCode. Like every field here, direct writes are not seen by the
        /// tracker.
        /// </summary>
        private string _SCode;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String SCode
        {
            get
            {
                return _SCode;
            }
            set
            {
                ReportPropertyChanging("SCode");
                // The false argument marks SCode as required: null throws a ConstraintException
                // naming SCode and the field is left unchanged. An empty string is stored.
                _SCode = StructuralObject.SetValidValue(value, false, "SCode");
                ReportPropertyChanged("SCode");
            }
        }
        private string _IMSI;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String IMSI
        {
            get
            {
                return _IMSI;
            }
            set
            {
                ReportPropertyChanging("IMSI");
                // Same required-string rule as SCode. The value is stored as given, with no length
                // or format check.
                _IMSI = StructuralObject.SetValidValue(value, false, "IMSI");
                ReportPropertyChanged("IMSI");
            }
        }
        private string _ICCID;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String ICCID
        {
            get
            {
                return _ICCID;
            }
            set
            {
                ReportPropertyChanging("ICCID");
                // ICCID is required here, while DiyICCID further down accepts null. The class does
                // not relate the two values.
                _ICCID = StructuralObject.SetValidValue(value, false, "ICCID");
                ReportPropertyChanged("ICCID");
            }
        }
        private string _SIMNum;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String SIMNum
        {
            get
            {
                return _SIMNum;
            }
            set
            {
                ReportPropertyChanging("SIMNum");
                // SIMNum is required. Like the other strings it is stored without trimming or
                // format checks.
                _SIMNum = StructuralObject.SetValidValue(value, false, "SIMNum");
                ReportPropertyChanged("SIMNum");
            }
        }
        private global::System.DateTime _CreateDate;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                ReportPropertyChanging("CreateDate");
                // Non-key setters raise both notifications even when the new value equals the old
                // one.
                _CreateDate = StructuralObject.SetValidValue(value, "CreateDate");
                ReportPropertyChanged("CreateDate");
            }
        }
        private global::System.DateTime _UpdateDate;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                ReportPropertyChanging("UpdateDate");
                // UpdateDate is not refreshed by any other setter, so changing, for example,
                // LatestBalance leaves it as it was unless the caller sets it too.
                _UpdateDate = StructuralObject.SetValidValue(value, "UpdateDate");
                ReportPropertyChanged("UpdateDate");
            }
        }
        /// <summary>
        /// Nullable byte field. Null means no value, and otherwise it holds 0 to 255.
        /// </summary>
        private Nullable<byte> _OperatorId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Byte> OperatorId
        {
            get
            {
                return _OperatorId;
            }
            set
            {
                ReportPropertyChanging("OperatorId");
                // The Nullable overload of SetValidValue returns its argument, so null is always
                // accepted here.
                _OperatorId = StructuralObject.SetValidValue(value, "OperatorId");
                ReportPropertyChanged("OperatorId");
            }
        }
        /// <summary>
        /// Nullable Int64 field. No range or existence check is applied to the id.
        /// </summary>
        private Nullable<long> _CityId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Int64> CityId
        {
            get
            {
                return _CityId;
            }
            set
            {
                ReportPropertyChanging("CityId");
                // Null and any Int64, including zero and negatives, pass through unchanged.
                _CityId = StructuralObject.SetValidValue(value, "CityId");
                ReportPropertyChanged("CityId");
            }
        }
        /// <summary>
        /// Optional string field. Null is a valid stored value.
        /// </summary>
        private string _Realcelebrity;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Realcelebrity
        {
            get
            {
                return _Realcelebrity;
            }
            set
            {
                ReportPropertyChanging("Realcelebrity");
                // The true argument allows null, so SetValidValue never throws for this property.
                _Realcelebrity = StructuralObject.SetValidValue(value, true, "Realcelebrity");
                ReportPropertyChanged("Realcelebrity");
            }
        }
        private string _Recommender;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Recommender
        {
            get
            {
                return _Recommender;
            }
            set
            {
                ReportPropertyChanging("Recommender");
                // Optional like Realcelebrity: null or any string is stored without checks.
                _Recommender = StructuralObject.SetValidValue(value, true, "Recommender");
                ReportPropertyChanged("Recommender");
            }
        }
        /// <summary>
        /// Nullable decimal field. No scale or sign rule is enforced here.
        /// </summary>
        private Nullable<decimal> _MonthlyRent;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Decimal> MonthlyRent
        {
            get
            {
                return _MonthlyRent;
            }
            set
            {
                ReportPropertyChanging("MonthlyRent");
                // A negative rent or a null value is accepted. Precision limits are left to the
                // mapped store column.
                _MonthlyRent = StructuralObject.SetValidValue(value, "MonthlyRent");
                ReportPropertyChanged("MonthlyRent");
            }
        }
        /// <summary>
        /// Nullable Int32 field. The setter applies no day-of-month range.
        /// </summary>
        private Nullable<int> _MonthEndDate;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Int32> MonthEndDate
        {
            get
            {
                return _MonthEndDate;
            }
            set
            {
                ReportPropertyChanging("MonthEndDate");
                // Any int passes: 0, 31 and -5 are all stored unchanged. Null means no value.
                _MonthEndDate = StructuralObject.SetValidValue(value, "MonthEndDate");
                ReportPropertyChanged("MonthEndDate");
            }
        }
        private string _MonthlyPackage;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String MonthlyPackage
        {
            get
            {
                return _MonthlyPackage;
            }
            set
            {
                ReportPropertyChanging("MonthlyPackage");
                // Nullable string, stored as given. The class does not parse or validate its
                // content.
                _MonthlyPackage = StructuralObject.SetValidValue(value, true, "MonthlyPackage");
                ReportPropertyChanged("MonthlyPackage");
            }
        }
        /// <summary>
        /// ParentId has the same Guid type as ID, but nothing here checks that it names an existing
        /// row or differs from ID. A record can therefore carry its own ID as ParentId.
        /// </summary>
        private Nullable<global::System.Guid> _ParentId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Guid> ParentId
        {
            get
            {
                return _ParentId;
            }
            set
            {
                ReportPropertyChanging("ParentId");
                // Null clears the value. A non-null Guid is stored without lookup.
                _ParentId = StructuralObject.SetValidValue(value, "ParentId");
                ReportPropertyChanged("ParentId");
            }
        }
        private string _CatPoolNumber;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String CatPoolNumber
        {
            get
            {
                return _CatPoolNumber;
            }
            set
            {
                ReportPropertyChanging("CatPoolNumber");
                // Optional string. Null and empty are both accepted.
                _CatPoolNumber = StructuralObject.SetValidValue(value, true, "CatPoolNumber");
                ReportPropertyChanged("CatPoolNumber");
            }
        }
        private string _SIMCardLocation;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String SIMCardLocation
        {
            get
            {
                return _SIMCardLocation;
            }
            set
            {
                ReportPropertyChanging("SIMCardLocation");
                // Optional string stored as given.
                _SIMCardLocation = StructuralObject.SetValidValue(value, true, "SIMCardLocation");
                ReportPropertyChanged("SIMCardLocation");
            }
        }
        /// <summary>
        /// Nullable byte field: null or 0 to 255, with no mapping of values to meanings in this
        /// class.
        /// </summary>
        private Nullable<byte> _StatuId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Byte> StatuId
        {
            get
            {
                return _StatuId;
            }
            set
            {
                ReportPropertyChanging("StatuId");
                // Any byte or null is accepted. No set of allowed status codes is enforced here.
                _StatuId = StructuralObject.SetValidValue(value, "StatuId");
                ReportPropertyChanged("StatuId");
            }
        }
        /// <summary>
        /// Nullable decimal field. Negative balances are not rejected.
        /// </summary>
        private Nullable<decimal> _LatestBalance;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Decimal> LatestBalance
        {
            get
            {
                return _LatestBalance;
            }
            set
            {
                ReportPropertyChanging("LatestBalance");
                // Setting LatestBalance does not touch BalanceDate, so keeping the two in step is
                // up to the caller.
                _LatestBalance = StructuralObject.SetValidValue(value, "LatestBalance");
                ReportPropertyChanged("LatestBalance");
            }
        }
        private Nullable<global::System.DateTime> _BalanceDate;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.DateTime> BalanceDate
        {
            get
            {
                return _BalanceDate;
            }
            set
            {
                ReportPropertyChanging("BalanceDate");
                // Stored exactly as given, including null, with no check against CreateDate or
                // UpdateDate.
                _BalanceDate = StructuralObject.SetValidValue(value, "BalanceDate");
                ReportPropertyChanged("BalanceDate");
            }
        }
        private Nullable<decimal> _BalanceAlertValue;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Decimal> BalanceAlertValue
        {
            get
            {
                return _BalanceAlertValue;
            }
            set
            {
                ReportPropertyChanging("BalanceAlertValue");
                // BalanceAlertValue is never compared with LatestBalance inside this class.
                // Whatever uses the threshold must do that comparison.
                _BalanceAlertValue = StructuralObject.SetValidValue(value, "BalanceAlertValue");
                ReportPropertyChanged("BalanceAlertValue");
            }
        }
        private string _RechargeContact;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String RechargeContact
        {
            get
            {
                return _RechargeContact;
            }
            set
            {
                ReportPropertyChanging("RechargeContact");
                // Optional string, accepts null.
                _RechargeContact = StructuralObject.SetValidValue(value, true, "RechargeContact");
                ReportPropertyChanged("RechargeContact");
            }
        }
        private string _Remark;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                ReportPropertyChanging("Remark");
                // Optional free-text string with no length check here.
                _Remark = StructuralObject.SetValidValue(value, true, "Remark");
                ReportPropertyChanged("Remark");
            }
        }
        /// <summary>
        /// Unlike CreateName in SmsDevInfo2Cs and SmsDevInfo2FinanceAccounts, this CreateName is
        /// optional, and the factory leaves it null.
        /// </summary>
        private string _CreateName;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String CreateName
        {
            get
            {
                return _CreateName;
            }
            set
            {
                ReportPropertyChanging("CreateName");
                // The true argument allows null, so creating or editing a record never requires a
                // creator name.
                _CreateName = StructuralObject.SetValidValue(value, true, "CreateName");
                ReportPropertyChanged("CreateName");
            }
        }
        private string _UpdateName;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String UpdateName
        {
            get
            {
                return _UpdateName;
            }
            set
            {
                ReportPropertyChanging("UpdateName");
                // Like CreateName, UpdateName is optional and is not set automatically when
                // UpdateDate changes.
                _UpdateName = StructuralObject.SetValidValue(value, true, "UpdateName");
                ReportPropertyChanged("UpdateName");
            }
        }
        private string _DiyICCID;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String DiyICCID
        {
            get
            {
                return _DiyICCID;
            }
            set
            {
                ReportPropertyChanging("DiyICCID");
                // Optional string, independent of the required ICCID. Null is accepted.
                _DiyICCID = StructuralObject.SetValidValue(value, true, "DiyICCID");
                ReportPropertyChanged("DiyICCID");
            }
        }
        #endregion
    }
}
