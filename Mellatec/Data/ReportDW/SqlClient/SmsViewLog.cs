using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace Mellatec.Data.ReportDW.SqlClient
{
    /// <summary>
    /// There are no comments for Mellatec.Data.ReportDW.SqlClient.SmsViewLog, Mellatec.Data.ReportDW.SqlClient. in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="SmsViewLog")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SmsViewLog : EntityObject
    {
        /// <summary>
        /// Create a new SmsViewLog object.
        /// </summary>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        /// <param name="operator">Initial value of the Operator property.</param>
        /// <param name="operateTime">Initial value of the OperateTime property.</param>
        /// <param name="typeId">Initial value of the TypeId property.</param>
        /// <param name="userId">Initial value of the UserId property.</param>
        /// <param name="smsInfoId">Initial value of the SmsInfoId property.</param>
        public static SmsViewLog CreateSmsViewLog(global::System.Guid uniqueId, global::System.String @operator, global::System.DateTime operateTime, global::System.Byte typeId, global::System.Int64 userId, global::System.Guid smsInfoId)
        {
            SmsViewLog smsViewLog = new SmsViewLog();
            smsViewLog.UniqueId = uniqueId;
            // Operator is non-nullable, so passing null here throws from its setter. Remark is
            // nullable and is not set, so it starts as null.
            smsViewLog.Operator = @operator;
            smsViewLog.OperateTime = operateTime;
            smsViewLog.TypeId = typeId;
            smsViewLog.UserId = userId;
            smsViewLog.SmsInfoId = smsInfoId;
            return smsViewLog;
        }
        #region Primitive Properties
        
        /// <summary>
        /// There are no comments for UniqueId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid UniqueId
        {
            get
            {
                return _UniqueId;
            }
            set
            {
                // UniqueId is the entity key. The equality check lets the same value be assigned
                // again without raising change notifications. A context that tracks this object
                // rejects a change to its key.
                if (_UniqueId != value)
                {
                    // Changing must be reported before the field is written so the change tracker
                    // can record the old value. Changed is reported only after the new value is
                    // stored.
                    ReportPropertyChanging("UniqueId");
                    _UniqueId = StructuralObject.SetValidValue(value, "UniqueId");
                    ReportPropertyChanged("UniqueId");
                }
            }
        }
        private global::System.Guid _UniqueId;
        
        /// <summary>
        /// There are no comments for Operator in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                // The other setters have no equality check, so assigning the current value still
                // raises both notifications.
                ReportPropertyChanging("Operator");
                // The false argument marks Operator as non-nullable, so assigning null throws
                // instead of storing it.
                _Operator = StructuralObject.SetValidValue(value, false, "Operator");
                ReportPropertyChanged("Operator");
            }
        }
        private global::System.String _Operator;
        
        /// <summary>
        /// There are no comments for OperateTime in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime OperateTime
        {
            get
            {
                return _OperateTime;
            }
            set
            {
                // The DateTime is stored exactly as given. Its Kind and any range limits of the
                // database column are not checked here.
                ReportPropertyChanging("OperateTime");
                _OperateTime = StructuralObject.SetValidValue(value, "OperateTime");
                ReportPropertyChanged("OperateTime");
            }
        }
        private global::System.DateTime _OperateTime;
        
        /// <summary>
        /// There are no comments for Remark in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                ReportPropertyChanging("Remark");
                // The true argument allows null, which matches IsNullable=true on Remark.
                _Remark = StructuralObject.SetValidValue(value, true, "Remark");
                ReportPropertyChanged("Remark");
            }
        }
        private global::System.String _Remark;
        
        /// <summary>
        /// There are no comments for TypeId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte TypeId
        {
            get
            {
                return _TypeId;
            }
            set
            {
                ReportPropertyChanging("TypeId");
                // TypeId is a Byte, so only values from 0 to 255 can be stored.
                _TypeId = StructuralObject.SetValidValue(value, "TypeId");
                ReportPropertyChanged("TypeId");
            }
        }
        private global::System.Byte _TypeId;
        
        /// <summary>
        /// There are no comments for UserId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value, "UserId");
                ReportPropertyChanged("UserId");
            }
        }
        private global::System.Int64 _UserId;
        
        /// <summary>
        /// There are no comments for SmsInfoId in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid SmsInfoId
        {
            get
            {
                return _SmsInfoId;
            }
            set
            {
                ReportPropertyChanging("SmsInfoId");
                _SmsInfoId = StructuralObject.SetValidValue(value, "SmsInfoId");
                ReportPropertyChanged("SmsInfoId");
            }
        }
        private global::System.Guid _SmsInfoId;

        #endregion

    }
}
