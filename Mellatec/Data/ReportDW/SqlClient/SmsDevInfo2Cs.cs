/*
 * Entity Framework entity mapped to the ReportDwModel type SmsDevInfo2Cs. It holds a Guid key, a
 * required Int64 UserId, a second Guid and two name/time pairs for creation and modification. The
 * static factory fills every required property through the public setters, so new objects pass the
 * same validation as later edits. Each setter wraps its field write in ReportPropertyChanging and
 * ReportPropertyChanged, which lets an ObjectContext that tracks the object record the change. The
 * class can be serialised both as binary and through DataContractSerializer, where IsReference
 * keeps shared object references intact.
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
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="SmsDevInfo2Cs")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SmsDevInfo2Cs : EntityObject
    {

        #region 工厂方法
    
        /// <summary>
        /// 创建一个新的SmsDevInfo2Cs对象。
        /// </summary>
        /// <param name="uniqueId">属性UniqueId的初始值。</param>
        /// <param name="userId">属性UserId的初始值。</param>
        /// <param name="smsDevInfoUniqueId">属性SmsDevInfoUniqueId的初始值。</param>
        /// <param name="createName">属性CreateName的初始值。</param>
        /// <param name="createTime">属性CreateTime的初始值。</param>
        /// <param name="modifyName">属性ModifyName的初始值。</param>
        /// <param name="modifyTime">属性ModifyTime的初始值。</param>
        public static SmsDevInfo2Cs CreateSmsDevInfo2Cs(global::System.Guid uniqueId, global::System.Int64 userId, global::System.Guid smsDevInfoUniqueId, global::System.String createName, global::System.DateTime createTime, global::System.String modifyName, global::System.DateTime modifyTime)
        {
            // The object is built detached from any context, so the setters below only validate
            // and raise events. This method adds it to no ObjectContext; saving it is left to the
            // caller.
            SmsDevInfo2Cs smsDevInfo2Cs = new SmsDevInfo2Cs();
            // Assignment goes through the properties, not the fields, so the same null checks and
            // notifications apply as for later edits.
            smsDevInfo2Cs.UniqueId = uniqueId;
            smsDevInfo2Cs.UserId = userId;
            smsDevInfo2Cs.SmsDevInfoUniqueId = smsDevInfoUniqueId;
            // CreateName and ModifyName are required, so a null argument here or two lines down
            // makes SetValidValue throw a ConstraintException. The method then returns nothing,
            // and the half-filled object is discarded.
            smsDevInfo2Cs.CreateName = createName;
            smsDevInfo2Cs.CreateTime = createTime;
            smsDevInfo2Cs.ModifyName = modifyName;
            smsDevInfo2Cs.ModifyTime = modifyTime;
            return smsDevInfo2Cs;
        }

        #endregion
        #region 原始值属性
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Guid UniqueId
        {
            get
            {
                return _UniqueId;
            }
            set
            {
                // Only the key setter compares before writing, so assigning the current key raises
                // no notifications at all. On an attached entity that is not in the Added state,
                // the change tracker rejects a different key inside ReportPropertyChanging.
                if (_UniqueId != value)
                {
                    // The tracker reads the old value during ReportPropertyChanging and the new
                    // one during ReportPropertyChanged, so the field write has to sit between the
                    // two calls.
                    ReportPropertyChanging("UniqueId");
                    // The Guid overload of SetValidValue returns its argument unchanged, so this
                    // line cannot throw.
                    _UniqueId = StructuralObject.SetValidValue(value, "UniqueId");
                    ReportPropertyChanged("UniqueId");
                }
            }
        }
        /// <summary>
        /// Backing field for the key. Writing it directly skips the equality guard and both
        /// notifications.
        /// </summary>
        private global::System.Guid _UniqueId;
        /// <summary>
        /// Backing field for UserId. As with every field here, a direct assignment is not seen by
        /// the change tracker.
        /// </summary>
        private long _UserId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Int64 UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // This setter has no equality check, so assigning the current value still raises
                // both notifications to the tracker and to any PropertyChanging or PropertyChanged
                // listeners.
                ReportPropertyChanging("UserId");
                // An Int64 passes through SetValidValue unchanged, with no range check, so zero
                // and negative ids are stored as given.
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
            }
        }
        private global::System.Guid _SmsDevInfoUniqueId;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Guid SmsDevInfoUniqueId
        {
            get
            {
                return _SmsDevInfoUniqueId;
            }
            set
            {
                ReportPropertyChanging("SmsDevInfoUniqueId");
                // Any Guid is accepted. Nothing in this class checks the value against another
                // entity.
                _SmsDevInfoUniqueId = StructuralObject.SetValidValue(value, "SmsDevInfoUniqueId");
                ReportPropertyChanged("SmsDevInfoUniqueId");
            }
        }
        private string _CreateName;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String CreateName
        {
            get
            {
                return _CreateName;
            }
            set
            {
                ReportPropertyChanging("CreateName");
                // The false argument makes null illegal, and SetValidValue throws a
                // ConstraintException naming CreateName, leaving the field as it was. An empty
                // string is accepted.
                _CreateName = StructuralObject.SetValidValue(value, false, "CreateName");
                ReportPropertyChanged("CreateName");
            }
        }
        private global::System.DateTime _CreateTime;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                ReportPropertyChanging("CreateTime");
                // DateTime values pass through unchanged. That includes DateTime.MinValue, which
                // the field holds on an object made with new instead of the factory.
                _CreateTime = StructuralObject.SetValidValue(value, "CreateTime");
                ReportPropertyChanged("CreateTime");
            }
        }
        private string _ModifyName;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String ModifyName
        {
            get
            {
                return _ModifyName;
            }
            set
            {
                ReportPropertyChanging("ModifyName");
                // Same null rule as CreateName. No setter here updates ModifyName or ModifyTime
                // when other properties change, so callers must set them explicitly.
                _ModifyName = StructuralObject.SetValidValue(value, false, "ModifyName");
                ReportPropertyChanged("ModifyName");
            }
        }
        private global::System.DateTime _ModifyTime;
    
        /// <summary>
        /// 没有文档可用。
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime ModifyTime
        {
            get
            {
                return _ModifyTime;
            }
            set
            {
                ReportPropertyChanging("ModifyTime");
                // ModifyTime is not compared with CreateTime, so a modify time earlier than the
                // creation time is accepted.
                _ModifyTime = StructuralObject.SetValidValue(value, "ModifyTime");
                ReportPropertyChanged("ModifyTime");
            }
        }
        #endregion
    }
}
