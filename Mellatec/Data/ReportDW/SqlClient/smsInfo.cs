/*
 * Entity Framework entity mapped to the ReportDwModel type smsInfo, keyed by the Guid ID.
 * SendNumber, SmsContent, ICCID and IMSI are required strings, SendDate, CreateDate and UpdateDate
 * are required times, and UserId is an optional Int64. The factory assigns all eight required
 * values through the setters. Each setter reports the change before and after writing its field
 * for an attached ObjectContext, and only the key setter ignores unchanged values. The class
 * serialises as binary or through DataContractSerializer, where IsReference preserves shared
 * references.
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
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="smsInfo")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class smsInfo : EntityObject
    {
        #region 工厂方法
    
        /// <summary>
        /// 创建一个新的smsInfo对象。
        /// </summary>
        /// <param name="id">属性Id的初始值。</param>
        /// <param name="sendNumber">属性SendNumber的初始值。</param>
        /// <param name="sendDate">属性SendDate的初始值。</param>
        /// <param name="smsContent">属性SmsContent的初始值。</param>
        /// <param name="iCCID">属性ICCID的初始值。</param>
        /// <param name="iMSI">属性IMSI的初始值。</param>
        /// <param name="createDate">属性CreateDate的初始值。</param>
        /// <param name="updateDate">属性UpdateDate的初始值。</param>
        public static smsInfo CreatesmsInfo(global::System.Guid id, global::System.String sendNumber, global::System.DateTime sendDate, global::System.String smsContent, global::System.String iCCID, global::System.String iMSI, global::System.DateTime createDate, global::System.DateTime updateDate)
        {
            // The object starts detached. The setters validate and raise events, but no context
            // records anything until the caller attaches it.
            smsInfo smsInfo = new smsInfo();
            // The key goes first. Any Guid is accepted because the Guid overload of SetValidValue
            // does no checking.
            smsInfo.ID = id;
            // SendNumber, SmsContent, ICCID and IMSI each throw a ConstraintException on null,
            // ending the factory without a result.
            smsInfo.SendNumber = sendNumber;
            smsInfo.SendDate = sendDate;
            smsInfo.SmsContent = smsContent;
            smsInfo.ICCID = iCCID;
            smsInfo.IMSI = iMSI;
            // CreateDate and UpdateDate are taken from the caller and are not compared with
            // SendDate or with each other.
            smsInfo.CreateDate = createDate;
            smsInfo.UpdateDate = updateDate;
            return smsInfo;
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
                // Re-assigning the current ID skips the tracker entirely. A different ID on an
                // attached, non-Added entity is refused inside ReportPropertyChanging.
                if (_ID != value)
                {
                    // The original value is captured here and the new one in
                    // ReportPropertyChanged, so the write must come between the two calls.
                    ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value, "ID");
                    ReportPropertyChanged("ID");
                }
            }
        }
        /// <summary>
        /// Key backing field. Direct writes to it, or to the fields below, bypass change tracking.
        /// </summary>
        private global::System.Guid _ID;
        private string _SendNumber;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String SendNumber
        {
            get
            {
                return _SendNumber;
            }
            set
            {
                ReportPropertyChanging("SendNumber");
                // The false argument makes null illegal: the ConstraintException names SendNumber
                // and the old value stays. An empty string passes.
                _SendNumber = StructuralObject.SetValidValue(value, false, "SendNumber");
                ReportPropertyChanged("SendNumber");
            }
        }
        private global::System.DateTime _SendDate;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime SendDate
        {
            get
            {
                return _SendDate;
            }
            set
            {
                ReportPropertyChanging("SendDate");
                // Any DateTime is stored, including a date later than CreateDate. No time zone
                // conversion happens.
                _SendDate = StructuralObject.SetValidValue(value, "SendDate");
                ReportPropertyChanged("SendDate");
            }
        }
        private string _SmsContent;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String SmsContent
        {
            get
            {
                return _SmsContent;
            }
            set
            {
                ReportPropertyChanging("SmsContent");
                // SmsContent must be non-null but may be empty. No length limit is applied here.
                _SmsContent = StructuralObject.SetValidValue(value, false, "SmsContent");
                ReportPropertyChanged("SmsContent");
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
                // ICCID and IMSI are required here, as in smsDevInfo. The class does not match
                // them against any device record.
                _ICCID = StructuralObject.SetValidValue(value, false, "ICCID");
                ReportPropertyChanged("ICCID");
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
                _IMSI = StructuralObject.SetValidValue(value, false, "IMSI");
                ReportPropertyChanged("IMSI");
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
                // Non-key setters raise notifications even for an unchanged value.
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
                // UpdateDate is set only by callers. No other setter refreshes it.
                _UpdateDate = StructuralObject.SetValidValue(value, "UpdateDate");
                ReportPropertyChanged("UpdateDate");
            }
        }
        /// <summary>
        /// Unlike the required UserId of SmsDevInfo2Cs, this UserId is a nullable Int64, and the
        /// factory leaves it null.
        /// </summary>
        private Nullable<long> _UserId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Int64> UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                ReportPropertyChanging("UserId");
                // Null and any Int64 pass through SetValidValue unchanged.
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
            }
        }
        #endregion
    }
}
