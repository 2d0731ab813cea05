/*
 * Maps a reporting database into Entity Framework objects. ReportDwEntities is the ObjectContext:
 * it opens the connection, hands out one cached ObjectSet per entity set for queries, and accepts
 * new rows through its AddTo methods. CabintCarInvoiceDetails, CabintCarInvoiceRecords and
 * MobileChargeRecord are change-tracked entity classes, tied to the ReportDwModel conceptual types
 * by their EdmEntityType and EdmScalarProperty attributes. Rows read through an ObjectSet become
 * instances whose setters report each assignment to the context via ReportPropertyChanging and
 * ReportPropertyChanged, so SaveChanges can write the changes back. New rows are built with a
 * static Create method that fills the non-nullable columns through those same setters, then added
 * to the context before SaveChanges.
 */
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Data.EntityClient;
using System.Xml.Serialization;
using System.Runtime.Serialization;
            
[assembly: global::System.Data.Objects.DataClasses.EdmSchemaAttribute()]

namespace Mellatec.Data.ReportDW.SqlClient
{
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class ReportDwEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new ReportDwEntities object using the connection string found in the 'ReportDwEntities' section of the application configuration file.
        /// </summary>
        public ReportDwEntities() : base(Data.SqlClient.DB.GetConnectionString("ReportDwEntities"), "ReportDwEntities")
        {
            // The connection string comes from DB.GetConnectionString, looked up under the
            // container name. The second base argument is the default container name, which lets
            // the ObjectSet properties and AddTo methods below name entity sets without a
            // container prefix. Lazy loading is switched on per instance, so a context made by
            // this constructor loads related objects on first access without Include or an
            // explicit Load.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new ReportDwEntities object.
        /// </summary>
        public ReportDwEntities(string connectionString) : base(connectionString, "ReportDwEntities")
        {
            // Each constructor configures only its own instance, so the flag is set again here. A
            // context built from a caller-supplied connection string would otherwise keep the
            // ObjectContext default, where lazy loading is off.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new ReportDwEntities object.
        /// </summary>
        public ReportDwEntities(EntityConnection connection) : base(connection, "ReportDwEntities")
        {
            // With this overload the caller supplies a ready EntityConnection instead of a string.
            // The container name passed to base still has to match the model's entity container,
            // or the entity set names used below will not resolve.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        #endregion
    
        #region ObjectSet Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<SmsDevInfo2Cs> SmsDevInfo2Cs
        {
            get
            {
                // The set is created on first access and kept in the field below, so every later
                // read on this context returns the same ObjectSet instance. The string must equal
                // an entity set name in the ReportDwEntities container, or CreateObjectSet throws.
                if ((_SmsDevInfo2Cs == null))
                {
                    _SmsDevInfo2Cs = base.CreateObjectSet<SmsDevInfo2Cs>("SmsDevInfo2Cs");
                }
                return _SmsDevInfo2Cs;
            }
        }
        /// <summary>
        /// Stays null until the getter above first runs, then lives as long as this context
        /// instance.
        /// </summary>
        private ObjectSet<SmsDevInfo2Cs> _SmsDevInfo2Cs;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<SmsDevInfo2FinanceAccounts> SmsDevInfo2FinanceAccounts
        {
            get
            {
                // Same lazy create-and-cache pattern: the first read builds the set and later
                // reads reuse it.
                if ((_SmsDevInfo2FinanceAccounts == null))
                {
                    _SmsDevInfo2FinanceAccounts = base.CreateObjectSet<SmsDevInfo2FinanceAccounts>("SmsDevInfo2FinanceAccounts");
                }
                return _SmsDevInfo2FinanceAccounts;
            }
        }
        /// <summary>
        /// Backing cache for the property above; it is never reset once assigned.
        /// </summary>
        private ObjectSet<SmsDevInfo2FinanceAccounts> _SmsDevInfo2FinanceAccounts;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<smsInfo> smsInfo
        {
            get
            {
                // The entity set name here starts with a lower-case letter and must match the
                // model exactly, since set names are looked up by the literal string.
                if ((_smsInfo == null))
                {
                    _smsInfo = base.CreateObjectSet<smsInfo>("smsInfo");
                }
                return _smsInfo;
            }
        }
        /// <summary>
        /// Cached per context; a new ReportDwEntities starts with this field null again.
        /// </summary>
        private ObjectSet<smsInfo> _smsInfo;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<SmsViewLog> SmsViewLog
        {
            get
            {
                // Created only when first requested, so a context that never touches this set
                // never builds it.
                if ((_SmsViewLog == null))
                {
                    _SmsViewLog = base.CreateObjectSet<SmsViewLog>("SmsViewLog");
                }
                return _SmsViewLog;
            }
        }
        /// <summary>
        /// Holds the set for reuse by later reads on the same context.
        /// </summary>
        private ObjectSet<SmsViewLog> _SmsViewLog;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<smsDevInfo> smsDevInfo
        {
            get
            {
                // The lower-case name must match the model's entity set exactly, like smsInfo
                // above.
                if ((_smsDevInfo == null))
                {
                    _smsDevInfo = base.CreateObjectSet<smsDevInfo>("smsDevInfo");
                }
                return _smsDevInfo;
            }
        }
        /// <summary>
        /// Cached per context instance after the first read of smsDevInfo.
        /// </summary>
        private ObjectSet<smsDevInfo> _smsDevInfo;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MobileChargeRecord> MobileChargeRecord
        {
            get
            {
                // Queries through this set return MobileChargeRecord objects tracked by this
                // context, so their later setter calls are recorded for SaveChanges.
                if ((_MobileChargeRecord == null))
                {
                    _MobileChargeRecord = base.CreateObjectSet<MobileChargeRecord>("MobileChargeRecord");
                }
                return _MobileChargeRecord;
            }
        }
        /// <summary>
        /// Null until MobileChargeRecord is first read on this context.
        /// </summary>
        private ObjectSet<MobileChargeRecord> _MobileChargeRecord;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CabintCarInvoiceDetails> CabintCarInvoiceDetails
        {
            get
            {
                // Returns CabintCarInvoiceDetails objects whose setters report to this context
                // once they are attached.
                if ((_CabintCarInvoiceDetails == null))
                {
                    _CabintCarInvoiceDetails = base.CreateObjectSet<CabintCarInvoiceDetails>("CabintCarInvoiceDetails");
                }
                return _CabintCarInvoiceDetails;
            }
        }
        /// <summary>
        /// Backing cache for the CabintCarInvoiceDetails set.
        /// </summary>
        private ObjectSet<CabintCarInvoiceDetails> _CabintCarInvoiceDetails;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<CabintCarInvoiceRecords> CabintCarInvoiceRecords
        {
            get
            {
                // Same pattern: built on the first call, then returned from the cache on every
                // later call.
                if ((_CabintCarInvoiceRecords == null))
                {
                    _CabintCarInvoiceRecords = base.CreateObjectSet<CabintCarInvoiceRecords>("CabintCarInvoiceRecords");
                }
                return _CabintCarInvoiceRecords;
            }
        }
        /// <summary>
        /// Backing cache for the CabintCarInvoiceRecords set.
        /// </summary>
        private ObjectSet<CabintCarInvoiceRecords> _CabintCarInvoiceRecords;

        #endregion

        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the SmsDevInfo2Cs EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSmsDevInfo2Cs(SmsDevInfo2Cs smsDevInfo2Cs)
        {
            // AddObject puts the entity in the Added state under the named set, and nothing
            // reaches the database until SaveChanges. A null argument, or an entity already
            // tracked by another context, makes the call throw.
            base.AddObject("SmsDevInfo2Cs", smsDevInfo2Cs);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the SmsDevInfo2FinanceAccounts EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSmsDevInfo2FinanceAccounts(SmsDevInfo2FinanceAccounts smsDevInfo2FinanceAccounts)
        {
            // The set name string must match the model exactly; a typo here fails only at run
            // time.
            base.AddObject("SmsDevInfo2FinanceAccounts", smsDevInfo2FinanceAccounts);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the smsInfo EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTosmsInfo(smsInfo smsInfo)
        {
            // Adds to the smsInfo set; the entity's key must not already be tracked by this
            // context, or the add fails.
            base.AddObject("smsInfo", smsInfo);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the SmsViewLog EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToSmsViewLog(SmsViewLog smsViewLog)
        {
            // Marks the row for insertion only; calling SaveChanges is up to the caller.
            base.AddObject("SmsViewLog", smsViewLog);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the smsDevInfo EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTosmsDevInfo(smsDevInfo smsDevInfo)
        {
            // The literal set name is case-sensitive and matches the property name smsDevInfo.
            base.AddObject("smsDevInfo", smsDevInfo);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the MobileChargeRecord EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMobileChargeRecord(MobileChargeRecord mobileChargeRecord)
        {
            // Equivalent to MobileChargeRecord.AddObject on the ObjectSet property; both register
            // the object in the Added state.
            base.AddObject("MobileChargeRecord", mobileChargeRecord);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the CabintCarInvoiceDetails EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCabintCarInvoiceDetails(CabintCarInvoiceDetails cabintCarInvoiceDetails)
        {
            // The object's non-nullable columns should already be filled, for example by
            // CreateCabintCarInvoiceDetails, before SaveChanges writes the row.
            base.AddObject("CabintCarInvoiceDetails", cabintCarInvoiceDetails);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the CabintCarInvoiceRecords EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToCabintCarInvoiceRecords(CabintCarInvoiceRecords cabintCarInvoiceRecords)
        {
            // Same as the methods above for the CabintCarInvoiceRecords set; a second add of the
            // same instance to this context is rejected.
            base.AddObject("CabintCarInvoiceRecords", cabintCarInvoiceRecords);
        }

        #endregion

    }

    #endregion
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="CabintCarInvoiceDetails")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class CabintCarInvoiceDetails : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new CabintCarInvoiceDetails object.
        /// </summary>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        /// <param name="recordId">Initial value of the RecordId property.</param>
        /// <param name="stockInSerialNo">Initial value of the StockInSerialNo property.</param>
        /// <param name="quantity">Initial value of the Quantity property.</param>
        /// <param name="usdPrice">Initial value of the UsdPrice property.</param>
        /// <param name="amount">Initial value of the Amount property.</param>
        /// <param name="unit">Initial value of the Unit property.</param>
        /// <param name="hscode">Initial value of the Hscode property.</param>
        public static CabintCarInvoiceDetails CreateCabintCarInvoiceDetails(global::System.Guid uniqueId, global::System.Guid recordId, global::System.String stockInSerialNo, global::System.Int32 quantity, global::System.Decimal usdPrice, global::System.Decimal amount, global::System.String unit, global::System.String hscode)
        {
            // The instance starts detached, with every field at its type's default. The
            // assignments below run through the public setters, so each one raises the change
            // notifications and validation, although no tracker is listening yet.
            CabintCarInvoiceDetails cabintCarInvoiceDetails = new CabintCarInvoiceDetails();
            cabintCarInvoiceDetails.UniqueId = uniqueId;
            cabintCarInvoiceDetails.RecordId = recordId;
            cabintCarInvoiceDetails.StockInSerialNo = stockInSerialNo;
            cabintCarInvoiceDetails.Quantity = quantity;
            cabintCarInvoiceDetails.UsdPrice = usdPrice;
            cabintCarInvoiceDetails.Amount = amount;
            // Unit, Hscode and StockInSerialNo are non-nullable strings, so a null argument makes
            // the setter throw ConstraintException and no half-filled object is returned. For
            // example, passing unit as null throws after UniqueId through Amount are already set,
            // and that instance is then discarded.
            cabintCarInvoiceDetails.Unit = unit;
            cabintCarInvoiceDetails.Hscode = hscode;
            // DeclareName, CreatedOn, Remark and RowNum are nullable and not parameters, so they
            // stay null until the caller assigns them.
            return cabintCarInvoiceDetails;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid UniqueId
        {
            // UniqueId is the entity key (EntityKeyProperty=true), so it identifies the row for
            // change tracking and SaveChanges.
            get
            {
                return _UniqueId;
            }
            set
            {
                // Assigning an equal value does nothing. This lets code re-set the key of a
                // tracked entity to its own value without entering the change-reporting path,
                // which refuses edits to key properties of attached entities.
                if (_UniqueId != value)
                {
                    ReportPropertyChanging("UniqueId");
                    // For a value type, SetValidValue returns the value unchanged; it exists to
                    // keep every setter the same shape.
                    _UniqueId = StructuralObject.SetValidValue(value, "UniqueId");
                    ReportPropertyChanged("UniqueId");
                }
            }
        }
        /// <summary>
        /// Backing field for the key; it is written only through the setter above, so changes are
        /// always reported.
        /// </summary>
        private global::System.Guid _UniqueId;
        /// <summary>
        /// Backing field for RecordId, declared here ahead of its property.
        /// </summary>
        private global::System.Guid _RecordId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid RecordId
        {
            get
            {
                return _RecordId;
            }
            set
            {
                // Unlike the key, this setter has no equality check. Assigning the same Guid again
                // still reports a change, and a tracked entity then records RecordId as modified.
                ReportPropertyChanging("RecordId");
                _RecordId = StructuralObject.SetValidValue(value, "RecordId");
                ReportPropertyChanged("RecordId");
            }
        }
        /// <summary>
        /// Non-nullable string field; once set through the property it is never null.
        /// </summary>
        private string _StockInSerialNo;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string StockInSerialNo
        {
            get
            {
                return _StockInSerialNo;
            }
            set
            {
                ReportPropertyChanging("StockInSerialNo");
                // Passing false marks the column as non-nullable, so a null value throws
                // ConstraintException and the field keeps its old value.
                _StockInSerialNo = StructuralObject.SetValidValue(value, false, "StockInSerialNo");
                ReportPropertyChanged("StockInSerialNo");
            }
        }
        /// <summary>
        /// Nullable string field, left null by the factory method.
        /// </summary>
        private string _DeclareName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string DeclareName
        {
            get
            {
                return _DeclareName;
            }
            set
            {
                ReportPropertyChanging("DeclareName");
                // Passing true allows null, matching IsNullable=true on the attribute above.
                _DeclareName = StructuralObject.SetValidValue(value, true, "DeclareName");
                ReportPropertyChanged("DeclareName");
            }
        }
        /// <summary>
        /// Non-nullable int column.
        /// </summary>
        private int _Quantity;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                ReportPropertyChanging("Quantity");
                // The value is stored as given, with no range check, so zero and negative
                // quantities are accepted.
                _Quantity = StructuralObject.SetValidValue(value, "Quantity");
                ReportPropertyChanged("Quantity");
            }
        }
        /// <summary>
        /// Non-nullable decimal column.
        /// </summary>
        private decimal _UsdPrice;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public decimal UsdPrice
        {
            get
            {
                return _UsdPrice;
            }
            set
            {
                ReportPropertyChanging("UsdPrice");
                // Nothing in this class links UsdPrice, Quantity and Amount. For example, Quantity
                // 3 and UsdPrice 2.50 leave Amount at whatever was assigned, not 7.50.
                _UsdPrice = StructuralObject.SetValidValue(value, "UsdPrice");
                ReportPropertyChanged("UsdPrice");
            }
        }
        /// <summary>
        /// Stored independently of Quantity and UsdPrice.
        /// </summary>
        private decimal _Amount;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                ReportPropertyChanging("Amount");
                // Any decimal, including zero or a negative value, passes through unchanged.
                _Amount = StructuralObject.SetValidValue(value, "Amount");
                ReportPropertyChanged("Amount");
            }
        }
        /// <summary>
        /// Non-nullable string field, required by the factory method.
        /// </summary>
        private string _Unit;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                ReportPropertyChanging("Unit");
                // A null value throws ConstraintException; an empty string is accepted, because
                // only null is checked.
                _Unit = StructuralObject.SetValidValue(value, false, "Unit");
                ReportPropertyChanged("Unit");
            }
        }
        /// <summary>
        /// Non-nullable string field, required by the factory method.
        /// </summary>
        private string _Hscode;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Hscode
        {
            get
            {
                return _Hscode;
            }
            set
            {
                ReportPropertyChanging("Hscode");
                // Same non-null rule as Unit: null throws, and any other string is stored as
                // given.
                _Hscode = StructuralObject.SetValidValue(value, false, "Hscode");
                ReportPropertyChanged("Hscode");
            }
        }
        /// <summary>
        /// Nullable DateTime; no code here fills it when an object is created.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _CreatedOn;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> CreatedOn
        {
            get
            {
                return _CreatedOn;
            }
            set
            {
                ReportPropertyChanging("CreatedOn");
                // Null is stored as-is. A value is kept exactly as passed, with no conversion of
                // time zone or kind.
                _CreatedOn = StructuralObject.SetValidValue(value, "CreatedOn");
                ReportPropertyChanged("CreatedOn");
            }
        }
        /// <summary>
        /// Optional free-text column, left null by the factory method.
        /// </summary>
        private string _Remark;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                ReportPropertyChanging("Remark");
                // Passing true allows null, so clearing the remark is valid.
                _Remark = StructuralObject.SetValidValue(value, true, "Remark");
                ReportPropertyChanged("Remark");
            }
        }
        /// <summary>
        /// Nullable Int64 column; it is not part of the key.
        /// </summary>
        private global::System.Nullable<global::System.Int64> _RowNum;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> RowNum
        {
            get
            {
                return _RowNum;
            }
            set
            {
                ReportPropertyChanging("RowNum");
                // Stored as given; nothing here assigns or orders it, so any numbering has to come
                // from the caller or the query that produced it.
                _RowNum = StructuralObject.SetValidValue(value, "RowNum");
                ReportPropertyChanged("RowNum");
            }
        }

        #endregion

    
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="CabintCarInvoiceRecords")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class CabintCarInvoiceRecords : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new CabintCarInvoiceRecords object.
        /// </summary>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        /// <param name="cabinetRecordId">Initial value of the CabinetRecordId property.</param>
        public static CabintCarInvoiceRecords CreateCabintCarInvoiceRecords(global::System.Guid uniqueId, global::System.Guid cabinetRecordId)
        {
            // Only the key and CabinetRecordId are non-nullable here, and both are Guids, so this
            // factory has no null checks that could throw.
            CabintCarInvoiceRecords cabintCarInvoiceRecords = new CabintCarInvoiceRecords();
            cabintCarInvoiceRecords.UniqueId = uniqueId;
            cabintCarInvoiceRecords.CabinetRecordId = cabinetRecordId;
            // All other columns (AbroadOrderNo, Amount, Weight, Number, CreatedOn, CreatedByName,
            // CreatedById, IsReporting, PickNo) stay null until assigned.
            return cabintCarInvoiceRecords;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid UniqueId
        {
            // Entity key for this type; SaveChanges uses it to find the row.
            get
            {
                return _UniqueId;
            }
            set
            {
                // The equality guard means re-assigning the current key is a no-op, while a
                // different value on an attached entity goes through the key-change check.
                if (_UniqueId != value)
                {
                    ReportPropertyChanging("UniqueId");
                    // SetValidValue passes the Guid through unchanged.
                    _UniqueId = StructuralObject.SetValidValue(value, "UniqueId");
                    ReportPropertyChanged("UniqueId");
                }
            }
        }
        /// <summary>
        /// Backing field for the key.
        /// </summary>
        private global::System.Guid _UniqueId;
        /// <summary>
        /// Backing field for the required CabinetRecordId column.
        /// </summary>
        private global::System.Guid _CabinetRecordId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid CabinetRecordId
        {
            get
            {
                return _CabinetRecordId;
            }
            set
            {
                // No equality check, so every assignment is reported as a change, even one with
                // the same value.
                ReportPropertyChanging("CabinetRecordId");
                _CabinetRecordId = StructuralObject.SetValidValue(value, "CabinetRecordId");
                ReportPropertyChanged("CabinetRecordId");
            }
        }
        /// <summary>
        /// Optional string column.
        /// </summary>
        private string _AbroadOrderNo;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string AbroadOrderNo
        {
            get
            {
                return _AbroadOrderNo;
            }
            set
            {
                ReportPropertyChanging("AbroadOrderNo");
                // True permits null for this optional column.
                _AbroadOrderNo = StructuralObject.SetValidValue(value, true, "AbroadOrderNo");
                ReportPropertyChanged("AbroadOrderNo");
            }
        }
        /// <summary>
        /// Nullable here, unlike the non-nullable Amount on CabintCarInvoiceDetails.
        /// </summary>
        private global::System.Nullable<decimal> _Amount;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<decimal> Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                ReportPropertyChanging("Amount");
                // Null means no value recorded and stays distinct from zero; sums over this column
                // must decide how to treat null rows.
                _Amount = StructuralObject.SetValidValue(value, "Amount");
                ReportPropertyChanged("Amount");
            }
        }
        /// <summary>
        /// Optional decimal column with no unit or range check.
        /// </summary>
        private global::System.Nullable<decimal> _Weight;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<decimal> Weight
        {
            get
            {
                return _Weight;
            }
            set
            {
                ReportPropertyChanging("Weight");
                // Stored as given, including null, zero or a negative value.
                _Weight = StructuralObject.SetValidValue(value, "Weight");
                ReportPropertyChanged("Weight");
            }
        }
        /// <summary>
        /// Optional int column.
        /// </summary>
        private global::System.Nullable<int> _Number;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<int> Number
        {
            get
            {
                return _Number;
            }
            set
            {
                ReportPropertyChanging("Number");
                // Null and zero stay distinct values after a round trip through this property.
                _Number = StructuralObject.SetValidValue(value, "Number");
                ReportPropertyChanged("Number");
            }
        }
        /// <summary>
        /// Optional timestamp; the factory does not set it.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _CreatedOn;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> CreatedOn
        {
            get
            {
                return _CreatedOn;
            }
            set
            {
                ReportPropertyChanging("CreatedOn");
                // No automatic stamping happens here; the caller must assign the time.
                _CreatedOn = StructuralObject.SetValidValue(value, "CreatedOn");
                ReportPropertyChanged("CreatedOn");
            }
        }
        /// <summary>
        /// Optional string column.
        /// </summary>
        private string _CreatedByName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CreatedByName
        {
            get
            {
                return _CreatedByName;
            }
            set
            {
                ReportPropertyChanging("CreatedByName");
                // Null is allowed, and the value is not checked against CreatedById.
                _CreatedByName = StructuralObject.SetValidValue(value, true, "CreatedByName");
                ReportPropertyChanged("CreatedByName");
            }
        }
        /// <summary>
        /// Optional Int64 column.
        /// </summary>
        private global::System.Nullable<global::System.Int64> _CreatedById;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int64> CreatedById
        {
            get
            {
                return _CreatedById;
            }
            set
            {
                ReportPropertyChanging("CreatedById");
                // Stored independently of CreatedByName; the two can disagree, since nothing here
                // keeps them in step.
                _CreatedById = StructuralObject.SetValidValue(value, "CreatedById");
                ReportPropertyChanged("CreatedById");
            }
        }
        /// <summary>
        /// Three-state flag: null, true or false.
        /// </summary>
        private global::System.Nullable<bool> _IsReporting;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<bool> IsReporting
        {
            get
            {
                return _IsReporting;
            }
            set
            {
                ReportPropertyChanging("IsReporting");
                // Because null is allowed, callers testing this flag must handle null. For
                // example, IsReporting == true is false for a null value, and so is IsReporting ==
                // false.
                _IsReporting = StructuralObject.SetValidValue(value, "IsReporting");
                ReportPropertyChanged("IsReporting");
            }
        }
        /// <summary>
        /// Optional string column.
        /// </summary>
        private string _PickNo;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PickNo
        {
            get
            {
                return _PickNo;
            }
            set
            {
                ReportPropertyChanging("PickNo");
                // True permits null; the string is otherwise stored unchanged.
                _PickNo = StructuralObject.SetValidValue(value, true, "PickNo");
                ReportPropertyChanged("PickNo");
            }
        }

        #endregion

    
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ReportDwModel", Name="MobileChargeRecord")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class MobileChargeRecord : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new MobileChargeRecord object.
        /// </summary>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        /// <param name="smsDevInfoUniqueId">Initial value of the SmsDevInfoUniqueId property.</param>
        /// <param name="chargeAmount">Initial value of the ChargeAmount property.</param>
        /// <param name="chargePlatform">Initial value of the ChargePlatform property.</param>
        /// <param name="chargeCity">Initial value of the ChargeCity property.</param>
        /// <param name="createName">Initial value of the CreateName property.</param>
        /// <param name="createTime">Initial value of the CreateTime property.</param>
        /// <param name="modifyName">Initial value of the ModifyName property.</param>
        /// <param name="modifyTime">Initial value of the ModifyTime property.</param>
        public static MobileChargeRecord CreateMobileChargeRecord(global::System.Guid uniqueId, global::System.Guid smsDevInfoUniqueId, global::System.Decimal chargeAmount, global::System.String chargePlatform, global::System.Byte chargeCity, global::System.String createName, global::System.DateTime createTime, global::System.String modifyName, global::System.DateTime modifyTime)
        {
            // The instance starts detached. Each assignment below goes through a validating
            // setter, so the first invalid argument stops construction with an exception.
            MobileChargeRecord mobileChargeRecord = new MobileChargeRecord();
            mobileChargeRecord.UniqueId = uniqueId;
            mobileChargeRecord.SmsDevInfoUniqueId = smsDevInfoUniqueId;
            mobileChargeRecord.ChargeAmount = chargeAmount;
            // ChargePlatform, CreateName and ModifyName are non-nullable strings, so passing null
            // for any of them throws ConstraintException at its setter.
            mobileChargeRecord.ChargePlatform = chargePlatform;
            // ChargeCity is a byte, so it holds only 0 to 255. A caller converting a larger int
            // must cast it, and an unchecked cast wraps: (byte)300 becomes 44.
            mobileChargeRecord.ChargeCity = chargeCity;
            mobileChargeRecord.CreateName = createName;
            // CreateTime and ModifyTime are required parameters. The factory does not read the
            // clock, so the stored times are exactly what the caller passes.
            mobileChargeRecord.CreateTime = createTime;
            mobileChargeRecord.ModifyName = modifyName;
            mobileChargeRecord.ModifyTime = modifyTime;
            // ChargeNo, ChargeTime and ChargePerson are nullable and left null here.
            return mobileChargeRecord;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid UniqueId
        {
            // Entity key for charge records.
            get
            {
                return _UniqueId;
            }
            set
            {
                // Skips equal values, so re-setting the key of an attached entity to its own value
                // does not fail.
                if (_UniqueId != value)
                {
                    ReportPropertyChanging("UniqueId");
                    _UniqueId = StructuralObject.SetValidValue(value, "UniqueId");
                    ReportPropertyChanged("UniqueId");
                }
            }
        }
        /// <summary>
        /// Backing field for the key.
        /// </summary>
        private global::System.Guid _UniqueId;
        /// <summary>
        /// Backing field for SmsDevInfoUniqueId.
        /// </summary>
        private global::System.Guid _SmsDevInfoUniqueId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid SmsDevInfoUniqueId
        {
            get
            {
                return _SmsDevInfoUniqueId;
            }
            set
            {
                // This class has no navigation property for this Guid, so nothing here checks that
                // it refers to an existing row; any Guid is accepted.
                ReportPropertyChanging("SmsDevInfoUniqueId");
                _SmsDevInfoUniqueId = StructuralObject.SetValidValue(value, "SmsDevInfoUniqueId");
                ReportPropertyChanged("SmsDevInfoUniqueId");
            }
        }
        /// <summary>
        /// Non-nullable decimal column.
        /// </summary>
        private decimal _ChargeAmount;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public decimal ChargeAmount
        {
            get
            {
                return _ChargeAmount;
            }
            set
            {
                // No sign or range check: zero and negative amounts are stored as given.
                ReportPropertyChanging("ChargeAmount");
                _ChargeAmount = StructuralObject.SetValidValue(value, "ChargeAmount");
                ReportPropertyChanged("ChargeAmount");
            }
        }
        /// <summary>
        /// Required string column.
        /// </summary>
        private string _ChargePlatform;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string ChargePlatform
        {
            get
            {
                return _ChargePlatform;
            }
            set
            {
                ReportPropertyChanging("ChargePlatform");
                // False makes null throw ConstraintException, and the field keeps its previous
                // value.
                _ChargePlatform = StructuralObject.SetValidValue(value, false, "ChargePlatform");
                ReportPropertyChanged("ChargePlatform");
            }
        }
        /// <summary>
        /// Optional string column, left null by the factory method.
        /// </summary>
        private string _ChargeNo;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChargeNo
        {
            get
            {
                return _ChargeNo;
            }
            set
            {
                ReportPropertyChanging("ChargeNo");
                // Null is allowed here, unlike ChargePlatform.
                _ChargeNo = StructuralObject.SetValidValue(value, true, "ChargeNo");
                ReportPropertyChanged("ChargeNo");
            }
        }
        /// <summary>
        /// Optional timestamp, separate from the required CreateTime and ModifyTime.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _ChargeTime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> ChargeTime
        {
            get
            {
                return _ChargeTime;
            }
            set
            {
                ReportPropertyChanging("ChargeTime");
                // Null stays null; a value is kept exactly as passed.
                _ChargeTime = StructuralObject.SetValidValue(value, "ChargeTime");
                ReportPropertyChanged("ChargeTime");
            }
        }
        /// <summary>
        /// Optional string column.
        /// </summary>
        private string _ChargePerson;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChargePerson
        {
            get
            {
                return _ChargePerson;
            }
            set
            {
                ReportPropertyChanging("ChargePerson");
                // True permits null for this optional column.
                _ChargePerson = StructuralObject.SetValidValue(value, true, "ChargePerson");
                ReportPropertyChanged("ChargePerson");
            }
        }
        /// <summary>
        /// Byte-backed column; see the range note in the factory method.
        /// </summary>
        private byte _ChargeCity;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public byte ChargeCity
        {
            get
            {
                return _ChargeCity;
            }
            set
            {
                ReportPropertyChanging("ChargeCity");
                // The byte value is stored unchanged, with no further check against a list of
                // allowed codes.
                _ChargeCity = StructuralObject.SetValidValue(value, "ChargeCity");
                ReportPropertyChanged("ChargeCity");
            }
        }
        /// <summary>
        /// Required string column.
        /// </summary>
        private string _CreateName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string CreateName
        {
            get
            {
                return _CreateName;
            }
            set
            {
                ReportPropertyChanging("CreateName");
                // Null throws ConstraintException; an empty string is accepted.
                _CreateName = StructuralObject.SetValidValue(value, false, "CreateName");
                ReportPropertyChanged("CreateName");
            }
        }
        /// <summary>
        /// Non-nullable DateTime column.
        /// </summary>
        private global::System.DateTime _CreateTime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                ReportPropertyChanging("CreateTime");
                // A non-nullable DateTime cannot be null, so an unset value reaches this setter as
                // the DateTime default and is stored like any other value.
                _CreateTime = StructuralObject.SetValidValue(value, "CreateTime");
                ReportPropertyChanged("CreateTime");
            }
        }
        /// <summary>
        /// Required string column.
        /// </summary>
        private string _ModifyName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string ModifyName
        {
            get
            {
                return _ModifyName;
            }
            set
            {
                ReportPropertyChanging("ModifyName");
                // This setter and ModifyTime are not updated automatically when other properties
                // change; callers must assign both to keep them current.
                _ModifyName = StructuralObject.SetValidValue(value, false, "ModifyName");
                ReportPropertyChanged("ModifyName");
            }
        }
        /// <summary>
        /// Non-nullable DateTime column.
        /// </summary>
        private global::System.DateTime _ModifyTime;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime ModifyTime
        {
            get
            {
                return _ModifyTime;
            }
            set
            {
                ReportPropertyChanging("ModifyTime");
                // Like every non-key setter here, this reports a change on each assignment, so a
                // tracked entity marks ModifyTime modified even when the value is the same.
                _ModifyTime = StructuralObject.SetValidValue(value, "ModifyTime");
                ReportPropertyChanged("ModifyTime");
            }
        }

        #endregion

    
    
    }

    #endregion

    
}
