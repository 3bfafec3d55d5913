using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_VendorSvc
{
    [MetadataType(typeof(VendorRow.VendorRowMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v12.0.0.0))")]
    public class VendorRow 
    {
        private byte[] _uD_SysRevID;
        private bool? _inactive;
        private string _company;
        private string _vendorID;
        private string _name;
        private int? _vendorNum;
        private string _address1;
        private string _address2;
        private string _address3;
        private string _city;
        private string _state;
        private string _zIP;
        private string _country;
        private string _taxPayerID;
        private string _purPoint;
        private string _termsCode;
        private string _groupCode;
        private bool? _print1099;
        private bool? _oneCheck;
        private bool? _printLabels;
        private string _faxNum;
        private string _phoneNum;
        private string _comment;
        private bool? _payHold;
        private int? _primPCon;
        private string _accountRef;
        private string _defaultFOB;
        private bool? _rcvInspectionReq;
        private string _currencyCode;
        private string _taxRegionCode;
        private int? _countryNum;
        private string _langNameID;
        private string _borderCrossing;
        private string _formatStr;
        private bool? _elecPayment;
        private string _primaryBankID;
        private bool? _approved;
        private bool? _iCVend;
        private string _eMailAddress;
        private bool? _webVendor;
        private string _vendURL;
        private int? _earlyBuffer;
        private int? _lateBuffer;
        private string _onTimeRating;
        private string _qualityRating;
        private string _priceRating;
        private string _serviceRating;
        private string _externalId;
        private int? _vendPILimit;
        private bool? _globalVendor;
        private bool? _iCTrader;
        private string _taxAuthorityCode;
        private bool? _globalLock;
        private double? _minOrderValue;
        private string _calendarID;
        private string _eDICode;
        private bool? _consolidatedPurchasing;
        private bool? _localPurchasing;
        private bool? _resDelivery;
        private bool? _satDelivery;
        private bool? _satPickup;
        private bool? _hazmat;
        private bool? _docOnly;
        private string _refNotes;
        private bool? _applyChrg;
        private double? _chrgAmount;
        private bool? _cOD;
        private bool? _codFreight;
        private bool? _codCheck;
        private double? _codAmount;
        private string _groundType;
        private bool? _notifyFlag;
        private string _notifyEMail;
        private bool? _declaredIns;
        private double? _declaredAmt;
        private bool? _servSignature;
        private bool? _servAlert;
        private bool? _servHomeDel;
        private string _deliveryType;
        private DateTimeOffset? _servDeliveryDate;
        private string _servPhone;
        private string _servInstruct;
        private bool? _servRelease;
        private string _servAuthNum;
        private string _servRef1;
        private string _servRef2;
        private string _servRef3;
        private string _servRef4;
        private string _servRef5;
        private bool? _cPay;
        private bool? _individualPackIDs;
        private bool? _intrntlShip;
        private bool? _certOfOrigin;
        private bool? _commercialInvoice;
        private bool? _shipExprtDeclartn;
        private bool? _letterOfInstr;
        private string _fFID;
        private string _fFCompName;
        private string _fFContact;
        private string _fFAddress1;
        private string _fFAddress2;
        private string _fFAddress3;
        private string _fFCity;
        private string _fFState;
        private string _fFZip;
        private string _fFCountry;
        private bool? _nonStdPkg;
        private int? _deliveryConf;
        private bool? _addlHdlgFlag;
        private bool? _uPSQuantumView;
        private string _uPSQVShipFromName;
        private string _uPSQVMemo;
        private string _fFPhoneNum;
        private int? _fFCountryNum;
        private string _revChargeMethod;
        private bool? _managedCust;
        private string _managedCustID;
        private int? _managedCustNum;
        private int? _pMUID;
        private bool? _hasBank;
        private string _pmtAcctRef;
        private string _aPInvoiceITCode;
        private string _debitMemoITCode;
        private string _miscPayITCode;
        private string _aPInvoiceAdjITCode;
        private string _legalName;
        private string _taxRegReason;
        private string _orgRegCode;
        private bool? _advTaxInv;
        private bool? _allowAsAltRemitTo;
        private long? _sysRevID;
        private Guid? _sysRowID;
        private string _tHBranchID;
        private string _paramCode;
        private string _aGAFIPResponsibilityCode;
        private string _aGGrossIncomeTaxID;
        private string _aGIDDocumentTypeCode;
        private string _aGProvinceCode;
        private bool? _aGUseGoodDefaultMark;
        private string _aGApartment;
        private string _aGExtraStreetNumber;
        private string _aGFloor;
        private string _aGLocationCode;
        private string _aGNeighborhood;
        private string _aGStreet;
        private string _aGStreetNumber;
        private string _cOOneTimeID;
        private bool? _noBankingReference;
        private bool? _pEGoodsContributor;
        private bool? _pEWithholdAgent;
        private bool? _pECollectionAgent;
        private bool? _pENotFound;
        private bool? _pENoAddress;
        private string _pEIdentityDocType;
        private bool? _cOIsOneTimeVend;
        private string _pEDocumentID;
        private int? _maxLateDaysPORel;
        private string _code1099ID;
        private string _tIN;
        private string _tINType;
        private bool? _secondTINNotice;
        private string _nameControl;
        private string _shipViaCode;
        private bool? _nonUS;
        private string _formTypeID;
        private string _iNSupplierType;
        private string _iNCSTNumber;
        private string _iNPANNumber;
        private string _dEOrgType;
        private bool? _paymentReporting;
        private bool? _externalPurchasing;
        private string _mXRetentionCode;
        private string _reporting1099Name;
        private string _reporting1099Name2;
        private bool? _fATCA;
        private string _accountNum;
        private string _tWGUIRegNum;
        private string _mXTARCode;
        private string _pEAddressID;
        private string _pERetentionRegime;
        private string _taxEntityType;
        private int? _iNGSTComplianceRate;
        private string _iNTaxRegistrationID;
        private int? _tINValidationStatus;
        private bool? _importerOfRecord;
        private bool? _pLAutomaticAPInvoiceNum;
        private string _businessCatList;
        private string _countryDescription;
        private string _currDesc;
        private string _documentMaskID;
        private bool? _enableGlobalLock;
        private bool? _enableGlobalVendor;
        private bool? _enableMultiCompany;
        private bool? _enableRevCharge;
        private string _fOBDescription;
        private bool? _glbFlag;
        private string _glbLink;
        private bool? _integrationflag;
        private string _revChargeMethodDesc;
        private string _searchIDs;
        private string _shipViaDescription;
        private string _vendAttrString;
        private string _cOASegReferences;
        private string _salesTaxID;
        private string _serviceTaxID;
        private int? _bitFlag;
        private string _aGAFIPResponsibilityDescription;
        private string _aGIDDocTypeDescription;
        private string _aGLocationDescription;
        private string _aGProvinceCodeDescription;
        private string _calendarIDDescription;
        private string _code1099Description;
        private string _countryNumDescription;
        private string _currencyCodeCurrSymbol;
        private string _currencyCodeDocumentDesc;
        private string _currencyCodeCurrencyID;
        private string _currencyCodeCurrName;
        private string _currencyCodeCurrDesc;
        private string _deliveryTypeDescription;
        private string _formTypeDescription;
        private string _groupCodeGroupDesc;
        private string _langNameIDDescription;
        private int? _payMethodType;
        private string _payMethodName;
        private bool? _payMethodSummarizePerCustomer;
        private string _purPointAddress3;
        private string _purPointAddress1;
        private int? _purPointPrimPCon;
        private string _purPointName;
        private string _purPointZip;
        private string _purPointCountry;
        private string _purPointCity;
        private string _purPointState;
        private string _purPointAddress2;
        private string _taxAuthCdTaxAuthorityDescription;
        private string _taxRegionCodeDescription;
        private string _termsCodeDescription;
        private string _rowMod;
        private string _shortChar01;
        private bool? _checkBox01;
        private int? _suggestionsForImprovement_c;
        private int? _suggestionsImplemented_c;
        private DateTimeOffset? _suggestionsSince_c;
        private DateTimeOffset? _suggestionLastImplemented_c;
        private string _preferredOrProbationary_c;
        private string _preferredOrProbationaryComments_c;

        [System.ComponentModel.DisplayName("Vendor")]
        private sealed class VendorRowMetadata
        {
        }
        [Newtonsoft.Json.JsonProperty("UD_SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte[] UD_SysRevID
        {
            get { return _uD_SysRevID; }
            set { _uD_SysRevID = value; }
        }

        [Newtonsoft.Json.JsonProperty("Inactive", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Inactive
        {
            get { return _inactive; }
            set { _inactive = value; }
        }

        [Newtonsoft.Json.JsonProperty("Company", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }

        [Newtonsoft.Json.JsonProperty("VendorID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [Newtonsoft.Json.JsonProperty("VendorNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendorNum
        {
            get { return _vendorNum; }
            set { _vendorNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("Address1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Address1
        {
            get { return _address1; }
            set { _address1 = value; }
        }

        [Newtonsoft.Json.JsonProperty("Address2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Address2
        {
            get { return _address2; }
            set { _address2 = value; }
        }

        [Newtonsoft.Json.JsonProperty("Address3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Address3
        {
            get { return _address3; }
            set { _address3 = value; }
        }

        [Newtonsoft.Json.JsonProperty("City", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        [Newtonsoft.Json.JsonProperty("State", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        [Newtonsoft.Json.JsonProperty("ZIP", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ZIP
        {
            get { return _zIP; }
            set { _zIP = value; }
        }

        [Newtonsoft.Json.JsonProperty("Country", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxPayerID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxPayerID
        {
            get { return _taxPayerID; }
            set { _taxPayerID = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPoint", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPoint
        {
            get { return _purPoint; }
            set { _purPoint = value; }
        }

        [Newtonsoft.Json.JsonProperty("TermsCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TermsCode
        {
            get { return _termsCode; }
            set { _termsCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("GroupCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupCode
        {
            get { return _groupCode; }
            set { _groupCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("Print1099", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Print1099
        {
            get { return _print1099; }
            set { _print1099 = value; }
        }

        [Newtonsoft.Json.JsonProperty("OneCheck", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? OneCheck
        {
            get { return _oneCheck; }
            set { _oneCheck = value; }
        }

        [Newtonsoft.Json.JsonProperty("PrintLabels", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PrintLabels
        {
            get { return _printLabels; }
            set { _printLabels = value; }
        }

        [Newtonsoft.Json.JsonProperty("FaxNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FaxNum
        {
            get { return _faxNum; }
            set { _faxNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("PhoneNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PhoneNum
        {
            get { return _phoneNum; }
            set { _phoneNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("Comment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        [Newtonsoft.Json.JsonProperty("PayHold", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PayHold
        {
            get { return _payHold; }
            set { _payHold = value; }
        }

        [Newtonsoft.Json.JsonProperty("PrimPCon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PrimPCon
        {
            get { return _primPCon; }
            set { _primPCon = value; }
        }

        [Newtonsoft.Json.JsonProperty("AccountRef", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AccountRef
        {
            get { return _accountRef; }
            set { _accountRef = value; }
        }

        [Newtonsoft.Json.JsonProperty("DefaultFOB", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultFOB
        {
            get { return _defaultFOB; }
            set { _defaultFOB = value; }
        }

        [Newtonsoft.Json.JsonProperty("RcvInspectionReq", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? RcvInspectionReq
        {
            get { return _rcvInspectionReq; }
            set { _rcvInspectionReq = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrencyCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCode
        {
            get { return _currencyCode; }
            set { _currencyCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxRegionCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCode
        {
            get { return _taxRegionCode; }
            set { _taxRegionCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("CountryNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CountryNum
        {
            get { return _countryNum; }
            set { _countryNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("LangNameID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LangNameID
        {
            get { return _langNameID; }
            set { _langNameID = value; }
        }

        [Newtonsoft.Json.JsonProperty("BorderCrossing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BorderCrossing
        {
            get { return _borderCrossing; }
            set { _borderCrossing = value; }
        }

        [Newtonsoft.Json.JsonProperty("FormatStr", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormatStr
        {
            get { return _formatStr; }
            set { _formatStr = value; }
        }

        [Newtonsoft.Json.JsonProperty("ElecPayment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ElecPayment
        {
            get { return _elecPayment; }
            set { _elecPayment = value; }
        }

        [Newtonsoft.Json.JsonProperty("PrimaryBankID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrimaryBankID
        {
            get { return _primaryBankID; }
            set { _primaryBankID = value; }
        }

        [Newtonsoft.Json.JsonProperty("Approved", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Approved
        {
            get { return _approved; }
            set { _approved = value; }
        }

        [Newtonsoft.Json.JsonProperty("ICVend", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ICVend
        {
            get { return _iCVend; }
            set { _iCVend = value; }
        }

        [Newtonsoft.Json.JsonProperty("EMailAddress", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EMailAddress
        {
            get { return _eMailAddress; }
            set { _eMailAddress = value; }
        }

        [Newtonsoft.Json.JsonProperty("WebVendor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? WebVendor
        {
            get { return _webVendor; }
            set { _webVendor = value; }
        }

        [Newtonsoft.Json.JsonProperty("VendURL", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendURL
        {
            get { return _vendURL; }
            set { _vendURL = value; }
        }

        [Newtonsoft.Json.JsonProperty("EarlyBuffer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? EarlyBuffer
        {
            get { return _earlyBuffer; }
            set { _earlyBuffer = value; }
        }

        [Newtonsoft.Json.JsonProperty("LateBuffer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LateBuffer
        {
            get { return _lateBuffer; }
            set { _lateBuffer = value; }
        }

        [Newtonsoft.Json.JsonProperty("OnTimeRating", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OnTimeRating
        {
            get { return _onTimeRating; }
            set { _onTimeRating = value; }
        }

        [Newtonsoft.Json.JsonProperty("QualityRating", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string QualityRating
        {
            get { return _qualityRating; }
            set { _qualityRating = value; }
        }

        [Newtonsoft.Json.JsonProperty("PriceRating", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PriceRating
        {
            get { return _priceRating; }
            set { _priceRating = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServiceRating", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceRating
        {
            get { return _serviceRating; }
            set { _serviceRating = value; }
        }

        [Newtonsoft.Json.JsonProperty("ExternalId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExternalId
        {
            get { return _externalId; }
            set { _externalId = value; }
        }

        [Newtonsoft.Json.JsonProperty("VendPILimit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? VendPILimit
        {
            get { return _vendPILimit; }
            set { _vendPILimit = value; }
        }

        [Newtonsoft.Json.JsonProperty("GlobalVendor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalVendor
        {
            get { return _globalVendor; }
            set { _globalVendor = value; }
        }

        [Newtonsoft.Json.JsonProperty("ICTrader", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ICTrader
        {
            get { return _iCTrader; }
            set { _iCTrader = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxAuthorityCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxAuthorityCode
        {
            get { return _taxAuthorityCode; }
            set { _taxAuthorityCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("GlobalLock", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlobalLock
        {
            get { return _globalLock; }
            set { _globalLock = value; }
        }

        [Newtonsoft.Json.JsonProperty("MinOrderValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MinOrderValue
        {
            get { return _minOrderValue; }
            set { _minOrderValue = value; }
        }

        [Newtonsoft.Json.JsonProperty("CalendarID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalendarID
        {
            get { return _calendarID; }
            set { _calendarID = value; }
        }

        [Newtonsoft.Json.JsonProperty("EDICode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EDICode
        {
            get { return _eDICode; }
            set { _eDICode = value; }
        }

        [Newtonsoft.Json.JsonProperty("ConsolidatedPurchasing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ConsolidatedPurchasing
        {
            get { return _consolidatedPurchasing; }
            set { _consolidatedPurchasing = value; }
        }

        [Newtonsoft.Json.JsonProperty("LocalPurchasing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LocalPurchasing
        {
            get { return _localPurchasing; }
            set { _localPurchasing = value; }
        }

        [Newtonsoft.Json.JsonProperty("ResDelivery", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ResDelivery
        {
            get { return _resDelivery; }
            set { _resDelivery = value; }
        }

        [Newtonsoft.Json.JsonProperty("SatDelivery", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SatDelivery
        {
            get { return _satDelivery; }
            set { _satDelivery = value; }
        }

        [Newtonsoft.Json.JsonProperty("SatPickup", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SatPickup
        {
            get { return _satPickup; }
            set { _satPickup = value; }
        }

        [Newtonsoft.Json.JsonProperty("Hazmat", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Hazmat
        {
            get { return _hazmat; }
            set { _hazmat = value; }
        }

        [Newtonsoft.Json.JsonProperty("DocOnly", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DocOnly
        {
            get { return _docOnly; }
            set { _docOnly = value; }
        }

        [Newtonsoft.Json.JsonProperty("RefNotes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RefNotes
        {
            get { return _refNotes; }
            set { _refNotes = value; }
        }

        [Newtonsoft.Json.JsonProperty("ApplyChrg", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ApplyChrg
        {
            get { return _applyChrg; }
            set { _applyChrg = value; }
        }

        [Newtonsoft.Json.JsonProperty("ChrgAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? ChrgAmount
        {
            get { return _chrgAmount; }
            set { _chrgAmount = value; }
        }

        [Newtonsoft.Json.JsonProperty("COD", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? COD
        {
            get { return _cOD; }
            set { _cOD = value; }
        }

        [Newtonsoft.Json.JsonProperty("CODFreight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CODFreight
        {
            get { return _codFreight; }
            set { _codFreight = value; }
        }

        [Newtonsoft.Json.JsonProperty("CODCheck", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CODCheck
        {
            get { return _codCheck; }
            set { _codCheck = value; }
        }

        [Newtonsoft.Json.JsonProperty("CODAmount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? CODAmount
        {
            get { return _codAmount; }
            set { _codAmount = value; }
        }

        [Newtonsoft.Json.JsonProperty("GroundType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroundType
        {
            get { return _groundType; }
            set { _groundType = value; }
        }

        [Newtonsoft.Json.JsonProperty("NotifyFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NotifyFlag
        {
            get { return _notifyFlag; }
            set { _notifyFlag = value; }
        }

        [Newtonsoft.Json.JsonProperty("NotifyEMail", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NotifyEMail
        {
            get { return _notifyEMail; }
            set { _notifyEMail = value; }
        }

        [Newtonsoft.Json.JsonProperty("DeclaredIns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? DeclaredIns
        {
            get { return _declaredIns; }
            set { _declaredIns = value; }
        }

        [Newtonsoft.Json.JsonProperty("DeclaredAmt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? DeclaredAmt
        {
            get { return _declaredAmt; }
            set { _declaredAmt = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServSignature", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServSignature
        {
            get { return _servSignature; }
            set { _servSignature = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServAlert", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServAlert
        {
            get { return _servAlert; }
            set { _servAlert = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServHomeDel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServHomeDel
        {
            get { return _servHomeDel; }
            set { _servHomeDel = value; }
        }

        [Newtonsoft.Json.JsonProperty("DeliveryType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeliveryType
        {
            get { return _deliveryType; }
            set { _deliveryType = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServDeliveryDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DateTimeOffset? ServDeliveryDate
        {
            get { return _servDeliveryDate; }
            set { _servDeliveryDate = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServPhone", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServPhone
        {
            get { return _servPhone; }
            set { _servPhone = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServInstruct", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServInstruct
        {
            get { return _servInstruct; }
            set { _servInstruct = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServRelease", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ServRelease
        {
            get { return _servRelease; }
            set { _servRelease = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServAuthNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServAuthNum
        {
            get { return _servAuthNum; }
            set { _servAuthNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServRef1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServRef1
        {
            get { return _servRef1; }
            set { _servRef1 = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServRef2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServRef2
        {
            get { return _servRef2; }
            set { _servRef2 = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServRef3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServRef3
        {
            get { return _servRef3; }
            set { _servRef3 = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServRef4", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServRef4
        {
            get { return _servRef4; }
            set { _servRef4 = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServRef5", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServRef5
        {
            get { return _servRef5; }
            set { _servRef5 = value; }
        }

        [Newtonsoft.Json.JsonProperty("CPay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CPay
        {
            get { return _cPay; }
            set { _cPay = value; }
        }

        [Newtonsoft.Json.JsonProperty("IndividualPackIDs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IndividualPackIDs
        {
            get { return _individualPackIDs; }
            set { _individualPackIDs = value; }
        }

        [Newtonsoft.Json.JsonProperty("IntrntlShip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IntrntlShip
        {
            get { return _intrntlShip; }
            set { _intrntlShip = value; }
        }

        [Newtonsoft.Json.JsonProperty("CertOfOrigin", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CertOfOrigin
        {
            get { return _certOfOrigin; }
            set { _certOfOrigin = value; }
        }

        [Newtonsoft.Json.JsonProperty("CommercialInvoice", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CommercialInvoice
        {
            get { return _commercialInvoice; }
            set { _commercialInvoice = value; }
        }

        [Newtonsoft.Json.JsonProperty("ShipExprtDeclartn", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ShipExprtDeclartn
        {
            get { return _shipExprtDeclartn; }
            set { _shipExprtDeclartn = value; }
        }

        [Newtonsoft.Json.JsonProperty("LetterOfInstr", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? LetterOfInstr
        {
            get { return _letterOfInstr; }
            set { _letterOfInstr = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFID
        {
            get { return _fFID; }
            set { _fFID = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFCompName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFCompName
        {
            get { return _fFCompName; }
            set { _fFCompName = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFContact", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFContact
        {
            get { return _fFContact; }
            set { _fFContact = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFAddress1
        {
            get { return _fFAddress1; }
            set { _fFAddress1 = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFAddress2
        {
            get { return _fFAddress2; }
            set { _fFAddress2 = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFAddress3
        {
            get { return _fFAddress3; }
            set { _fFAddress3 = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFCity
        {
            get { return _fFCity; }
            set { _fFCity = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFState
        {
            get { return _fFState; }
            set { _fFState = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFZip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFZip
        {
            get { return _fFZip; }
            set { _fFZip = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFCountry
        {
            get { return _fFCountry; }
            set { _fFCountry = value; }
        }

        [Newtonsoft.Json.JsonProperty("NonStdPkg", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NonStdPkg
        {
            get { return _nonStdPkg; }
            set { _nonStdPkg = value; }
        }

        [Newtonsoft.Json.JsonProperty("DeliveryConf", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DeliveryConf
        {
            get { return _deliveryConf; }
            set { _deliveryConf = value; }
        }

        [Newtonsoft.Json.JsonProperty("AddlHdlgFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AddlHdlgFlag
        {
            get { return _addlHdlgFlag; }
            set { _addlHdlgFlag = value; }
        }

        [Newtonsoft.Json.JsonProperty("UPSQuantumView", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? UPSQuantumView
        {
            get { return _uPSQuantumView; }
            set { _uPSQuantumView = value; }
        }

        [Newtonsoft.Json.JsonProperty("UPSQVShipFromName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UPSQVShipFromName
        {
            get { return _uPSQVShipFromName; }
            set { _uPSQVShipFromName = value; }
        }

        [Newtonsoft.Json.JsonProperty("UPSQVMemo", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UPSQVMemo
        {
            get { return _uPSQVMemo; }
            set { _uPSQVMemo = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFPhoneNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FFPhoneNum
        {
            get { return _fFPhoneNum; }
            set { _fFPhoneNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("FFCountryNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? FFCountryNum
        {
            get { return _fFCountryNum; }
            set { _fFCountryNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("RevChargeMethod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RevChargeMethod
        {
            get { return _revChargeMethod; }
            set { _revChargeMethod = value; }
        }

        [Newtonsoft.Json.JsonProperty("ManagedCust", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ManagedCust
        {
            get { return _managedCust; }
            set { _managedCust = value; }
        }

        [Newtonsoft.Json.JsonProperty("ManagedCustID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ManagedCustID
        {
            get { return _managedCustID; }
            set { _managedCustID = value; }
        }

        [Newtonsoft.Json.JsonProperty("ManagedCustNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ManagedCustNum
        {
            get { return _managedCustNum; }
            set { _managedCustNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("PMUID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PMUID
        {
            get { return _pMUID; }
            set { _pMUID = value; }
        }

        [Newtonsoft.Json.JsonProperty("HasBank", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? HasBank
        {
            get { return _hasBank; }
            set { _hasBank = value; }
        }

        [Newtonsoft.Json.JsonProperty("PmtAcctRef", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PmtAcctRef
        {
            get { return _pmtAcctRef; }
            set { _pmtAcctRef = value; }
        }

        [Newtonsoft.Json.JsonProperty("APInvoiceITCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string APInvoiceITCode
        {
            get { return _aPInvoiceITCode; }
            set { _aPInvoiceITCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("DebitMemoITCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DebitMemoITCode
        {
            get { return _debitMemoITCode; }
            set { _debitMemoITCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("MiscPayITCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MiscPayITCode
        {
            get { return _miscPayITCode; }
            set { _miscPayITCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("APInvoiceAdjITCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string APInvoiceAdjITCode
        {
            get { return _aPInvoiceAdjITCode; }
            set { _aPInvoiceAdjITCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("LegalName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LegalName
        {
            get { return _legalName; }
            set { _legalName = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxRegReason", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegReason
        {
            get { return _taxRegReason; }
            set { _taxRegReason = value; }
        }

        [Newtonsoft.Json.JsonProperty("OrgRegCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OrgRegCode
        {
            get { return _orgRegCode; }
            set { _orgRegCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("AdvTaxInv", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AdvTaxInv
        {
            get { return _advTaxInv; }
            set { _advTaxInv = value; }
        }

        [Newtonsoft.Json.JsonProperty("AllowAsAltRemitTo", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AllowAsAltRemitTo
        {
            get { return _allowAsAltRemitTo; }
            set { _allowAsAltRemitTo = value; }
        }

        [Newtonsoft.Json.JsonProperty("SysRevID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? SysRevID
        {
            get { return _sysRevID; }
            set { _sysRevID = value; }
        }

        [Newtonsoft.Json.JsonProperty("SysRowID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Guid? SysRowID
        {
            get { return _sysRowID; }
            set { _sysRowID = value; }
        }

        [Newtonsoft.Json.JsonProperty("THBranchID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string THBranchID
        {
            get { return _tHBranchID; }
            set { _tHBranchID = value; }
        }

        [Newtonsoft.Json.JsonProperty("ParamCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ParamCode
        {
            get { return _paramCode; }
            set { _paramCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGAFIPResponsibilityCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGAFIPResponsibilityCode
        {
            get { return _aGAFIPResponsibilityCode; }
            set { _aGAFIPResponsibilityCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGGrossIncomeTaxID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGGrossIncomeTaxID
        {
            get { return _aGGrossIncomeTaxID; }
            set { _aGGrossIncomeTaxID = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGIDDocumentTypeCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGIDDocumentTypeCode
        {
            get { return _aGIDDocumentTypeCode; }
            set { _aGIDDocumentTypeCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGProvinceCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGProvinceCode
        {
            get { return _aGProvinceCode; }
            set { _aGProvinceCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGUseGoodDefaultMark", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? AGUseGoodDefaultMark
        {
            get { return _aGUseGoodDefaultMark; }
            set { _aGUseGoodDefaultMark = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGApartment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGApartment
        {
            get { return _aGApartment; }
            set { _aGApartment = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGExtraStreetNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGExtraStreetNumber
        {
            get { return _aGExtraStreetNumber; }
            set { _aGExtraStreetNumber = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGFloor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGFloor
        {
            get { return _aGFloor; }
            set { _aGFloor = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGLocationCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGLocationCode
        {
            get { return _aGLocationCode; }
            set { _aGLocationCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGNeighborhood", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGNeighborhood
        {
            get { return _aGNeighborhood; }
            set { _aGNeighborhood = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGStreet", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGStreet
        {
            get { return _aGStreet; }
            set { _aGStreet = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGStreetNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGStreetNumber
        {
            get { return _aGStreetNumber; }
            set { _aGStreetNumber = value; }
        }

        [Newtonsoft.Json.JsonProperty("COOneTimeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string COOneTimeID
        {
            get { return _cOOneTimeID; }
            set { _cOOneTimeID = value; }
        }

        [Newtonsoft.Json.JsonProperty("NoBankingReference", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NoBankingReference
        {
            get { return _noBankingReference; }
            set { _noBankingReference = value; }
        }

        [Newtonsoft.Json.JsonProperty("PEGoodsContributor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PEGoodsContributor
        {
            get { return _pEGoodsContributor; }
            set { _pEGoodsContributor = value; }
        }

        [Newtonsoft.Json.JsonProperty("PEWithholdAgent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PEWithholdAgent
        {
            get { return _pEWithholdAgent; }
            set { _pEWithholdAgent = value; }
        }

        [Newtonsoft.Json.JsonProperty("PECollectionAgent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PECollectionAgent
        {
            get { return _pECollectionAgent; }
            set { _pECollectionAgent = value; }
        }

        [Newtonsoft.Json.JsonProperty("PENotFound", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PENotFound
        {
            get { return _pENotFound; }
            set { _pENotFound = value; }
        }

        [Newtonsoft.Json.JsonProperty("PENoAddress", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PENoAddress
        {
            get { return _pENoAddress; }
            set { _pENoAddress = value; }
        }

        [Newtonsoft.Json.JsonProperty("PEIdentityDocType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PEIdentityDocType
        {
            get { return _pEIdentityDocType; }
            set { _pEIdentityDocType = value; }
        }

        [Newtonsoft.Json.JsonProperty("COIsOneTimeVend", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? COIsOneTimeVend
        {
            get { return _cOIsOneTimeVend; }
            set { _cOIsOneTimeVend = value; }
        }

        [Newtonsoft.Json.JsonProperty("PEDocumentID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PEDocumentID
        {
            get { return _pEDocumentID; }
            set { _pEDocumentID = value; }
        }

        [Newtonsoft.Json.JsonProperty("MaxLateDaysPORel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MaxLateDaysPORel
        {
            get { return _maxLateDaysPORel; }
            set { _maxLateDaysPORel = value; }
        }

        [Newtonsoft.Json.JsonProperty("Code1099ID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Code1099ID
        {
            get { return _code1099ID; }
            set { _code1099ID = value; }
        }

        [Newtonsoft.Json.JsonProperty("TIN", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TIN
        {
            get { return _tIN; }
            set { _tIN = value; }
        }

        [Newtonsoft.Json.JsonProperty("TINType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TINType
        {
            get { return _tINType; }
            set { _tINType = value; }
        }

        [Newtonsoft.Json.JsonProperty("SecondTINNotice", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? SecondTINNotice
        {
            get { return _secondTINNotice; }
            set { _secondTINNotice = value; }
        }

        [Newtonsoft.Json.JsonProperty("NameControl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string NameControl
        {
            get { return _nameControl; }
            set { _nameControl = value; }
        }

        [Newtonsoft.Json.JsonProperty("ShipViaCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaCode
        {
            get { return _shipViaCode; }
            set { _shipViaCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("NonUS", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? NonUS
        {
            get { return _nonUS; }
            set { _nonUS = value; }
        }

        [Newtonsoft.Json.JsonProperty("FormTypeID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormTypeID
        {
            get { return _formTypeID; }
            set { _formTypeID = value; }
        }

        [Newtonsoft.Json.JsonProperty("INSupplierType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string INSupplierType
        {
            get { return _iNSupplierType; }
            set { _iNSupplierType = value; }
        }

        [Newtonsoft.Json.JsonProperty("INCSTNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string INCSTNumber
        {
            get { return _iNCSTNumber; }
            set { _iNCSTNumber = value; }
        }

        [Newtonsoft.Json.JsonProperty("INPANNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string INPANNumber
        {
            get { return _iNPANNumber; }
            set { _iNPANNumber = value; }
        }

        [Newtonsoft.Json.JsonProperty("DEOrgType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DEOrgType
        {
            get { return _dEOrgType; }
            set { _dEOrgType = value; }
        }

        [Newtonsoft.Json.JsonProperty("PaymentReporting", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PaymentReporting
        {
            get { return _paymentReporting; }
            set { _paymentReporting = value; }
        }

        [Newtonsoft.Json.JsonProperty("ExternalPurchasing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ExternalPurchasing
        {
            get { return _externalPurchasing; }
            set { _externalPurchasing = value; }
        }

        [Newtonsoft.Json.JsonProperty("MXRetentionCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MXRetentionCode
        {
            get { return _mXRetentionCode; }
            set { _mXRetentionCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("Reporting1099Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Reporting1099Name
        {
            get { return _reporting1099Name; }
            set { _reporting1099Name = value; }
        }

        [Newtonsoft.Json.JsonProperty("Reporting1099Name2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Reporting1099Name2
        {
            get { return _reporting1099Name2; }
            set { _reporting1099Name2 = value; }
        }

        [Newtonsoft.Json.JsonProperty("FATCA", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? FATCA
        {
            get { return _fATCA; }
            set { _fATCA = value; }
        }

        [Newtonsoft.Json.JsonProperty("AccountNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AccountNum
        {
            get { return _accountNum; }
            set { _accountNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("TWGUIRegNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TWGUIRegNum
        {
            get { return _tWGUIRegNum; }
            set { _tWGUIRegNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("MXTARCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MXTARCode
        {
            get { return _mXTARCode; }
            set { _mXTARCode = value; }
        }

        [Newtonsoft.Json.JsonProperty("PEAddressID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PEAddressID
        {
            get { return _pEAddressID; }
            set { _pEAddressID = value; }
        }

        [Newtonsoft.Json.JsonProperty("PERetentionRegime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PERetentionRegime
        {
            get { return _pERetentionRegime; }
            set { _pERetentionRegime = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxEntityType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxEntityType
        {
            get { return _taxEntityType; }
            set { _taxEntityType = value; }
        }

        [Newtonsoft.Json.JsonProperty("INGSTComplianceRate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? INGSTComplianceRate
        {
            get { return _iNGSTComplianceRate; }
            set { _iNGSTComplianceRate = value; }
        }

        [Newtonsoft.Json.JsonProperty("INTaxRegistrationID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string INTaxRegistrationID
        {
            get { return _iNTaxRegistrationID; }
            set { _iNTaxRegistrationID = value; }
        }

        [Newtonsoft.Json.JsonProperty("TINValidationStatus", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TINValidationStatus
        {
            get { return _tINValidationStatus; }
            set { _tINValidationStatus = value; }
        }

        [Newtonsoft.Json.JsonProperty("ImporterOfRecord", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? ImporterOfRecord
        {
            get { return _importerOfRecord; }
            set { _importerOfRecord = value; }
        }

        [Newtonsoft.Json.JsonProperty("PLAutomaticAPInvoiceNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PLAutomaticAPInvoiceNum
        {
            get { return _pLAutomaticAPInvoiceNum; }
            set { _pLAutomaticAPInvoiceNum = value; }
        }

        [Newtonsoft.Json.JsonProperty("BusinessCatList", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BusinessCatList
        {
            get { return _businessCatList; }
            set { _businessCatList = value; }
        }

        [Newtonsoft.Json.JsonProperty("CountryDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CountryDescription
        {
            get { return _countryDescription; }
            set { _countryDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrDesc
        {
            get { return _currDesc; }
            set { _currDesc = value; }
        }

        [Newtonsoft.Json.JsonProperty("DocumentMaskID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DocumentMaskID
        {
            get { return _documentMaskID; }
            set { _documentMaskID = value; }
        }

        [Newtonsoft.Json.JsonProperty("EnableGlobalLock", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableGlobalLock
        {
            get { return _enableGlobalLock; }
            set { _enableGlobalLock = value; }
        }

        [Newtonsoft.Json.JsonProperty("EnableGlobalVendor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableGlobalVendor
        {
            get { return _enableGlobalVendor; }
            set { _enableGlobalVendor = value; }
        }

        [Newtonsoft.Json.JsonProperty("EnableMultiCompany", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableMultiCompany
        {
            get { return _enableMultiCompany; }
            set { _enableMultiCompany = value; }
        }

        [Newtonsoft.Json.JsonProperty("EnableRevCharge", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? EnableRevCharge
        {
            get { return _enableRevCharge; }
            set { _enableRevCharge = value; }
        }

        [Newtonsoft.Json.JsonProperty("FOBDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FOBDescription
        {
            get { return _fOBDescription; }
            set { _fOBDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("GlbFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? GlbFlag
        {
            get { return _glbFlag; }
            set { _glbFlag = value; }
        }

        [Newtonsoft.Json.JsonProperty("GlbLink", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GlbLink
        {
            get { return _glbLink; }
            set { _glbLink = value; }
        }

        [Newtonsoft.Json.JsonProperty("Integrationflag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Integrationflag
        {
            get { return _integrationflag; }
            set { _integrationflag = value; }
        }

        [Newtonsoft.Json.JsonProperty("RevChargeMethodDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RevChargeMethodDesc
        {
            get { return _revChargeMethodDesc; }
            set { _revChargeMethodDesc = value; }
        }

        [Newtonsoft.Json.JsonProperty("SearchIDs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SearchIDs
        {
            get { return _searchIDs; }
            set { _searchIDs = value; }
        }

        [Newtonsoft.Json.JsonProperty("ShipViaDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShipViaDescription
        {
            get { return _shipViaDescription; }
            set { _shipViaDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("VendAttrString", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VendAttrString
        {
            get { return _vendAttrString; }
            set { _vendAttrString = value; }
        }

        [Newtonsoft.Json.JsonProperty("COASegReferences", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string COASegReferences
        {
            get { return _cOASegReferences; }
            set { _cOASegReferences = value; }
        }

        [Newtonsoft.Json.JsonProperty("SalesTaxID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SalesTaxID
        {
            get { return _salesTaxID; }
            set { _salesTaxID = value; }
        }

        [Newtonsoft.Json.JsonProperty("ServiceTaxID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ServiceTaxID
        {
            get { return _serviceTaxID; }
            set { _serviceTaxID = value; }
        }

        [Newtonsoft.Json.JsonProperty("BitFlag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BitFlag
        {
            get { return _bitFlag; }
            set { _bitFlag = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGAFIPResponsibilityDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGAFIPResponsibilityDescription
        {
            get { return _aGAFIPResponsibilityDescription; }
            set { _aGAFIPResponsibilityDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGIDDocTypeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGIDDocTypeDescription
        {
            get { return _aGIDDocTypeDescription; }
            set { _aGIDDocTypeDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGLocationDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGLocationDescription
        {
            get { return _aGLocationDescription; }
            set { _aGLocationDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("AGProvinceCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AGProvinceCodeDescription
        {
            get { return _aGProvinceCodeDescription; }
            set { _aGProvinceCodeDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("CalendarIDDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CalendarIDDescription
        {
            get { return _calendarIDDescription; }
            set { _calendarIDDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("Code1099Description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Code1099Description
        {
            get { return _code1099Description; }
            set { _code1099Description = value; }
        }

        [Newtonsoft.Json.JsonProperty("CountryNumDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CountryNumDescription
        {
            get { return _countryNumDescription; }
            set { _countryNumDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrSymbol", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrSymbol
        {
            get { return _currencyCodeCurrSymbol; }
            set { _currencyCodeCurrSymbol = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrencyCodeDocumentDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeDocumentDesc
        {
            get { return _currencyCodeDocumentDesc; }
            set { _currencyCodeDocumentDesc = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrencyID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrencyID
        {
            get { return _currencyCodeCurrencyID; }
            set { _currencyCodeCurrencyID = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrName
        {
            get { return _currencyCodeCurrName; }
            set { _currencyCodeCurrName = value; }
        }

        [Newtonsoft.Json.JsonProperty("CurrencyCodeCurrDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CurrencyCodeCurrDesc
        {
            get { return _currencyCodeCurrDesc; }
            set { _currencyCodeCurrDesc = value; }
        }

        [Newtonsoft.Json.JsonProperty("DeliveryTypeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DeliveryTypeDescription
        {
            get { return _deliveryTypeDescription; }
            set { _deliveryTypeDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("FormTypeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormTypeDescription
        {
            get { return _formTypeDescription; }
            set { _formTypeDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("GroupCodeGroupDesc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GroupCodeGroupDesc
        {
            get { return _groupCodeGroupDesc; }
            set { _groupCodeGroupDesc = value; }
        }

        [Newtonsoft.Json.JsonProperty("LangNameIDDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LangNameIDDescription
        {
            get { return _langNameIDDescription; }
            set { _langNameIDDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("PayMethodType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PayMethodType
        {
            get { return _payMethodType; }
            set { _payMethodType = value; }
        }

        [Newtonsoft.Json.JsonProperty("PayMethodName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PayMethodName
        {
            get { return _payMethodName; }
            set { _payMethodName = value; }
        }

        [Newtonsoft.Json.JsonProperty("PayMethodSummarizePerCustomer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PayMethodSummarizePerCustomer
        {
            get { return _payMethodSummarizePerCustomer; }
            set { _payMethodSummarizePerCustomer = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointAddress3", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress3
        {
            get { return _purPointAddress3; }
            set { _purPointAddress3 = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointAddress1", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress1
        {
            get { return _purPointAddress1; }
            set { _purPointAddress1 = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointPrimPCon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PurPointPrimPCon
        {
            get { return _purPointPrimPCon; }
            set { _purPointPrimPCon = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointName
        {
            get { return _purPointName; }
            set { _purPointName = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointZip", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointZip
        {
            get { return _purPointZip; }
            set { _purPointZip = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointCountry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCountry
        {
            get { return _purPointCountry; }
            set { _purPointCountry = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointCity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointCity
        {
            get { return _purPointCity; }
            set { _purPointCity = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointState
        {
            get { return _purPointState; }
            set { _purPointState = value; }
        }

        [Newtonsoft.Json.JsonProperty("PurPointAddress2", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PurPointAddress2
        {
            get { return _purPointAddress2; }
            set { _purPointAddress2 = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxAuthCdTaxAuthorityDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxAuthCdTaxAuthorityDescription
        {
            get { return _taxAuthCdTaxAuthorityDescription; }
            set { _taxAuthCdTaxAuthorityDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("TaxRegionCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRegionCodeDescription
        {
            get { return _taxRegionCodeDescription; }
            set { _taxRegionCodeDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("TermsCodeDescription", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TermsCodeDescription
        {
            get { return _termsCodeDescription; }
            set { _termsCodeDescription = value; }
        }

        [Newtonsoft.Json.JsonProperty("RowMod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RowMod
        {
            get { return _rowMod; }
            set { _rowMod = value; }
        }

        [Newtonsoft.Json.JsonProperty("ShortChar01", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ShortChar01
        {
            get { return _shortChar01; }
            set { _shortChar01 = value; }
        }

        [Newtonsoft.Json.JsonProperty("CheckBox01", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? CheckBox01
        {
            get { return _checkBox01; }
            set { _checkBox01 = value; }
        }

        [Newtonsoft.Json.JsonProperty("SuggestionsForImprovement_c", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? SuggestionsForImprovement_c
        {
            get { return _suggestionsForImprovement_c; }
            set { _suggestionsForImprovement_c = value; }
        }

        [Newtonsoft.Json.JsonProperty("SuggestionsImplemented_c", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? SuggestionsImplemented_c
        {
            get { return _suggestionsImplemented_c; }
            set { _suggestionsImplemented_c = value; }
        }

        [Newtonsoft.Json.JsonProperty("SuggestionsSince_c", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DateTimeOffset? SuggestionsSince_c
        {
            get { return _suggestionsSince_c; }
            set { _suggestionsSince_c = value; }
        }

        [Newtonsoft.Json.JsonProperty("SuggestionLastImplemented_c", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DateTimeOffset? SuggestionLastImplemented_c
        {
            get { return _suggestionLastImplemented_c; }
            set { _suggestionLastImplemented_c = value; }
        }

        [Newtonsoft.Json.JsonProperty("PreferredOrProbationary_c", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PreferredOrProbationary_c
        {
            get { return _preferredOrProbationary_c; }
            set { _preferredOrProbationary_c = value; }
        }

        [Newtonsoft.Json.JsonProperty("PreferredOrProbationaryComments_c", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PreferredOrProbationaryComments_c
        {
            get { return _preferredOrProbationaryComments_c; }
            set { _preferredOrProbationaryComments_c = value; }
        }

        public string ToJson() {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
        }
        
        public static VendorRow FromJson(string data)
        {
            return JsonConvert.DeserializeObject<VendorRow>(data, new JsonSerializerSettings());
        }
    }
}
