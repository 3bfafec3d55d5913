/*
 * Declares read-only views of QuickBooks Desktop query results as managed interfaces over
 * QBFC16Lib element types. There is one view per record kind: accounts (a full view and a lookup
 * view), bills, classes, customers, date-driven terms, employees and payment methods. Each
 * interface extends IQBBase and declares only getters, each tagged with an explicit DispId. Every
 * property returns a QBFC wrapper, reference or list type rather than a plain CLR value. No state
 * or behavior lives here: the interfaces only fix which members a consumer can read and which
 * dispatch number each member carries.
 */
using System;
using System.Runtime.InteropServices;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using QBFC16Lib;

/* Most of these classes only exist to assist in the QuickBooks integration, and therefore should be considered fairly volatile and require regular updating as new
 * versions of QuickBooks change their DLL requirements.
 */

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
    /// <summary>
    /// Full account view. Type takes DispId 1, and the remaining members are numbered consecutively
    /// from 4 to 27; 2 and 3 are not declared. The numbers are written out explicitly, so
    /// reordering the declarations does not change them. A new member needs a number not yet used
    /// in this interface, such as 28, or it would collide with an existing dispatch ID.
    /// </summary>
    public interface IAccountRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        /// <summary>
        /// Slot 4 holds the record identifier in every full view here. List records such as this
        /// one use ListID there, while the bill view puts TxnID in the same slot.
        /// </summary>
        [DispId(4)]
        IQBIDType ListID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        /// <summary>
        /// EditSequence is exposed as a plain string wrapper. Nothing in these interfaces parses it
        /// or compares it.
        /// </summary>
        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBStringType FullName
        {
            get;
        }

        [DispId(10)]
        IQBBoolType IsActive
        {
            get;
        }

        /// <summary>
        /// ParentRef returns an IQBBaseRef, a reference object, not another
        /// IAccountRet_ListProperties. The parent's balances and other fields are therefore not
        /// reachable through it without reading that account separately.
        /// </summary>
        [DispId(11)]
        IQBBaseRef ParentRef
        {
            get;
        }

        /// <summary>
        /// Sublevel is a separate integer wrapper. Its value is not derived from ParentRef anywhere
        /// in these declarations.
        /// </summary>
        [DispId(12)]
        IQBIntType Sublevel
        {
            get;
        }

        [DispId(13)]
        IQBENAccountTypeType AccountType
        {
            get;
        }

        [DispId(14)]
        IQBENDetailAccountTypeType DetailAccountType
        {
            get;
        }

        [DispId(15)]
        IQBENSpecialAccountTypeType SpecialAccountType
        {
            get;
        }

        [DispId(16)]
        IQBBoolType IsTaxAccount
        {
            get;
        }

        [DispId(17)]
        IQBStringType AccountNumber
        {
            get;
        }

        [DispId(18)]
        IQBStringType BankNumber
        {
            get;
        }

        [DispId(19)]
        IQBStringType LastCheckNumber
        {
            get;
        }

        [DispId(20)]
        IQBStringType Desc
        {
            get;
        }

        /// <summary>
        /// Balance (21) and TotalBalance (22) are two distinct amount members with adjacent IDs.
        /// Nothing here computes one from the other.
        /// </summary>
        [DispId(21)]
        IQBAmountType Balance
        {
            get;
        }

        [DispId(22)]
        IQBAmountType TotalBalance
        {
            get;
        }

        [DispId(23)]
        IQBBaseRef SalesTaxCodeRef
        {
            get;
        }

        /// <summary>
        /// TaxLineInfoRet is a nested QBFC object rather than a scalar wrapper, so its fields are
        /// one level deeper than the other members.
        /// </summary>
        [DispId(24)]
        ITaxLineInfoRet TaxLineInfoRet
        {
            get;
        }

        [DispId(25)]
        IQBENCashFlowClassificationType CashFlowClassification
        {
            get;
        }

        [DispId(26)]
        IQBBaseRef CurrencyRef
        {
            get;
        }

        /// <summary>
        /// DataExtRetList is the last member in every view that declares it: account 27, bill 29,
        /// customer 66 and employee 56. The class, terms and payment-method views do not declare
        /// it.
        /// </summary>
        [DispId(27)]
        IDataExtRetList DataExtRetList
        {
            get;
        }
    }

    /// <summary>
    /// Lookup view of an account, limited to six members, with no Type, ListID, timestamps or
    /// EditSequence. Each member keeps the DispId of the same-named member in
    /// IAccountRet_ListProperties: Name 8, FullName 9, AccountNumber 17, Desc 20, Balance 21 and
    /// TotalBalance 22. The two account views therefore agree on numbering. A consumer holding only
    /// this view has no identifier member to tell two accounts apart.
    /// </summary>
    public interface IAccountRet_LookupProperties : IQBBase
    {
        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBStringType FullName
        {
            get;
        }

        [DispId(17)]
        IQBStringType AccountNumber
        {
            get;
        }

        [DispId(20)]
        IQBStringType Desc
        {
            get;
        }

        [DispId(21)]
        IQBAmountType Balance
        {
            get;
        }

        [DispId(22)]
        IQBAmountType TotalBalance
        {
            get;
        }
    }

    /// <summary>
    /// Bill view, a transaction rather than a list record. TxnID sits in slot 4, and TxnNumber is a
    /// separate integer at 8. The numbering is again 1, then 4 through 29 without gaps.
    /// </summary>
    public interface IBillRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        [DispId(4)]
        IQBIDType TxnID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBIntType TxnNumber
        {
            get;
        }

        /// <summary>
        /// Vendor and payable account come back as IQBBaseRef references (DispIds 9 and 11), not as
        /// full vendor or account views.
        /// </summary>
        [DispId(9)]
        IQBBaseRef VendorRef
        {
            get;
        }

        /// <summary>
        /// VendorAddress is a structured IAddress. Unlike the customer view, the bill view declares
        /// no matching address-block member.
        /// </summary>
        [DispId(10)]
        IAddress VendorAddress
        {
            get;
        }

        [DispId(11)]
        IQBBaseRef APAccountRef
        {
            get;
        }

        [DispId(12)]
        IQBDateType TxnDate
        {
            get;
        }

        [DispId(13)]
        IQBDateType DueDate
        {
            get;
        }

        /// <summary>
        /// AmountDue (14), ExchangeRate (16) and AmountDueInHomeCurrency (17) are three independent
        /// members. ExchangeRate is a float wrapper rather than an amount wrapper, and no
        /// conversion between the two amounts is done here.
        /// </summary>
        [DispId(14)]
        IQBAmountType AmountDue
        {
            get;
        }

        [DispId(15)]
        IQBBaseRef CurrencyRef
        {
            get;
        }

        [DispId(16)]
        IQBFloatType ExchangeRate
        {
            get;
        }

        [DispId(17)]
        IQBAmountType AmountDueInHomeCurrency
        {
            get;
        }

        [DispId(18)]
        IQBStringType RefNumber
        {
            get;
        }

        [DispId(19)]
        IQBBaseRef TermsRef
        {
            get;
        }

        [DispId(20)]
        IQBStringType Memo
        {
            get;
        }

        [DispId(21)]
        IQBBoolType IsTaxIncluded
        {
            get;
        }

        [DispId(22)]
        IQBBaseRef SalesTaxCodeRef
        {
            get;
        }

        /// <summary>
        /// IsPaid (23) and OpenAmount (28) are read as separate members. Nothing in this interface
        /// checks them against each other.
        /// </summary>
        [DispId(23)]
        IQBBoolType IsPaid
        {
            get;
        }

        [DispId(24)]
        IQBGUIDType ExternalGUID
        {
            get;
        }

        [DispId(25)]
        ILinkedTxnList LinkedTxnList
        {
            get;
        }

        /// <summary>
        /// Bill lines are split across two lists with different element types, ExpenseLineRetList
        /// (26) and ORItemLineRetList (27). Reading all lines of a bill means reading both.
        /// </summary>
        [DispId(26)]
        IExpenseLineRetList ExpenseLineRetList
        {
            get;
        }

        [DispId(27)]
        IORItemLineRetList ORItemLineRetList
        {
            get;
        }

        [DispId(28)]
        IQBAmountType OpenAmount
        {
            get;
        }

        [DispId(29)]
        IDataExtRetList DataExtRetList
        {
            get;
        }
    }

    /// <summary>
    /// Class view. Its ten members and their numbers match the first ten of the full account view
    /// exactly: Type 1, ListID 4, TimeCreated 5, TimeModified 6, EditSequence 7, Name 8, FullName
    /// 9, IsActive 10, ParentRef 11, Sublevel 12.
    /// </summary>
    public interface IClassRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        [DispId(4)]
        IQBIDType ListID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBStringType FullName
        {
            get;
        }

        [DispId(10)]
        IQBBoolType IsActive
        {
            get;
        }

        [DispId(11)]
        IQBBaseRef ParentRef
        {
            get;
        }

        [DispId(12)]
        IQBIntType Sublevel
        {
            get;
        }
    }

    /// <summary>
    /// Customer view, the largest here. ClassRef takes DispId 11, which pushes ParentRef to 12 and
    /// Sublevel to 13, one higher than in the account and class views. DispIds are therefore per
    /// interface: a number taken from one record kind cannot be reused for the same-named member of
    /// another.
    /// </summary>
    public interface ICustomerRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        [DispId(4)]
        IQBIDType ListID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBStringType FullName
        {
            get;
        }

        [DispId(10)]
        IQBBoolType IsActive
        {
            get;
        }

        [DispId(11)]
        IQBBaseRef ClassRef
        {
            get;
        }

        [DispId(12)]
        IQBBaseRef ParentRef
        {
            get;
        }

        [DispId(13)]
        IQBIntType Sublevel
        {
            get;
        }

        [DispId(14)]
        IQBStringType CompanyName
        {
            get;
        }

        [DispId(15)]
        IQBStringType Salutation
        {
            get;
        }

        [DispId(16)]
        IQBStringType FirstName
        {
            get;
        }

        [DispId(17)]
        IQBStringType MiddleName
        {
            get;
        }

        [DispId(18)]
        IQBStringType LastName
        {
            get;
        }

        [DispId(19)]
        IQBStringType Suffix
        {
            get;
        }

        [DispId(20)]
        IQBStringType JobTitle
        {
            get;
        }

        /// <summary>
        /// Both billing and shipping come in two forms, a structured IAddress (21, 23) and an
        /// IAddressBlock (22, 24). They are separate members, so reading one does not populate the
        /// other.
        /// </summary>
        [DispId(21)]
        IAddress BillAddress
        {
            get;
        }

        [DispId(22)]
        IAddressBlock BillAddressBlock
        {
            get;
        }

        [DispId(23)]
        IAddress ShipAddress
        {
            get;
        }

        [DispId(24)]
        IAddressBlock ShipAddressBlock
        {
            get;
        }

        /// <summary>
        /// ShipToAddressList sits beside the single ShipAddress member as its own list member at
        /// 25.
        /// </summary>
        [DispId(25)]
        IShipToAddressList ShipToAddressList
        {
            get;
        }

        [DispId(26)]
        IQBStringType PrintAs
        {
            get;
        }

        [DispId(27)]
        IQBStringType Phone
        {
            get;
        }

        [DispId(28)]
        IQBStringType Mobile
        {
            get;
        }

        [DispId(29)]
        IQBStringType Pager
        {
            get;
        }

        [DispId(30)]
        IQBStringType AltPhone
        {
            get;
        }

        [DispId(31)]
        IQBStringType Fax
        {
            get;
        }

        [DispId(32)]
        IQBStringType Email
        {
            get;
        }

        [DispId(33)]
        IQBStringType Cc
        {
            get;
        }

        [DispId(34)]
        IQBStringType Contact
        {
            get;
        }

        [DispId(35)]
        IQBStringType AltContact
        {
            get;
        }

        /// <summary>
        /// Contacts appear twice with different types. AdditionalContactRefList is an
        /// IQBBaseRefList at 36, and ContactsRetList holds full contact entries at 37.
        /// </summary>
        [DispId(36)]
        IQBBaseRefList AdditionalContactRefList
        {
            get;
        }

        [DispId(37)]
        IContactsRetList ContactsRetList
        {
            get;
        }

        [DispId(38)]
        IQBBaseRef CustomerTypeRef
        {
            get;
        }

        [DispId(39)]
        IQBBaseRef TermsRef
        {
            get;
        }

        [DispId(40)]
        IQBBaseRef SalesRepRef
        {
            get;
        }

        /// <summary>
        /// The customer view has its own Balance (41) and TotalBalance (42). They are amount
        /// wrappers like the account members of the same names, but with different DispIds.
        /// </summary>
        [DispId(41)]
        IQBAmountType Balance
        {
            get;
        }

        [DispId(42)]
        IQBAmountType TotalBalance
        {
            get;
        }

        [DispId(43)]
        IQBBaseRef SalesTaxCodeRef
        {
            get;
        }

        [DispId(44)]
        IQBBaseRef ItemSalesTaxRef
        {
            get;
        }

        [DispId(45)]
        IQBENSalesTaxCountryType SalesTaxCountry
        {
            get;
        }

        [DispId(46)]
        IQBStringType ResaleNumber
        {
            get;
        }

        [DispId(47)]
        IQBStringType AccountNumber
        {
            get;
        }

        [DispId(48)]
        IQBAmountType CreditLimit
        {
            get;
        }

        [DispId(49)]
        IQBBaseRef PreferredPaymentMethodRef
        {
            get;
        }

        /// <summary>
        /// CreditCardInfo is a nested object, so its fields are one level deeper than the
        /// customer's scalar members.
        /// </summary>
        [DispId(50)]
        ICreditCardInfo CreditCardInfo
        {
            get;
        }

        /// <summary>
        /// The job members run contiguously from 51 to 56. JobStatus is an enum wrapper, the three
        /// dates are date wrappers rather than date-time wrappers, and JobTypeRef is a reference.
        /// </summary>
        [DispId(51)]
        IQBENJobStatusType JobStatus
        {
            get;
        }

        [DispId(52)]
        IQBDateType JobStartDate
        {
            get;
        }

        [DispId(53)]
        IQBDateType JobProjectedEndDate
        {
            get;
        }

        [DispId(54)]
        IQBDateType JobEndDate
        {
            get;
        }

        [DispId(55)]
        IQBStringType JobDesc
        {
            get;
        }

        [DispId(56)]
        IQBBaseRef JobTypeRef
        {
            get;
        }

        [DispId(57)]
        IQBStringType Notes
        {
            get;
        }

        [DispId(58)]
        IAdditionalNotesRetList AdditionalNotesRetList
        {
            get;
        }

        [DispId(59)]
        IQBBoolType IsStatementWithParent
        {
            get;
        }

        /// <summary>
        /// DeliveryMethod (60) and PreferredDeliveryMethod (61) use different enum wrapper types,
        /// so their values are not interchangeable.
        /// </summary>
        [DispId(60)]
        IQBENDeliveryMethodType DeliveryMethod
        {
            get;
        }

        [DispId(61)]
        IQBENPreferredDeliveryMethodType PreferredDeliveryMethod
        {
            get;
        }

        [DispId(62)]
        IQBBaseRef PriceLevelRef
        {
            get;
        }

        [DispId(63)]
        IQBGUIDType ExternalGUID
        {
            get;
        }

        [DispId(64)]
        IQBStringType TaxRegistrationNumber
        {
            get;
        }

        [DispId(65)]
        IQBBaseRef CurrencyRef
        {
            get;
        }

        [DispId(66)]
        IDataExtRetList DataExtRetList
        {
            get;
        }
    }

    /// <summary>
    /// Date-driven terms view. It has no FullName, so IsActive is at 9 instead of 10 as in the
    /// account, class and customer views. Its payload members run from 10 to 13.
    /// </summary>
    public interface IDateDrivenTermsRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        [DispId(4)]
        IQBIDType ListID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBBoolType IsActive
        {
            get;
        }

        /// <summary>
        /// DayOfMonthDue, DueNextMonthDays and DiscountDayOfMonth are plain integer wrappers.
        /// Nothing here bounds them to a calendar range.
        /// </summary>
        [DispId(10)]
        IQBIntType DayOfMonthDue
        {
            get;
        }

        [DispId(11)]
        IQBIntType DueNextMonthDays
        {
            get;
        }

        [DispId(12)]
        IQBIntType DiscountDayOfMonth
        {
            get;
        }

        /// <summary>
        /// DiscountPct uses IQBPercentType, not a float or amount wrapper.
        /// </summary>
        [DispId(13)]
        IQBPercentType DiscountPct
        {
            get;
        }
    }

    /// <summary>
    /// Employee view. Like the terms view it has no FullName, so IsActive is at 9 and the name
    /// parts start at 10. Numbering again runs 1, then 4 through 56 without gaps.
    /// </summary>
    public interface IEmployeeRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        [DispId(4)]
        IQBIDType ListID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBBoolType IsActive
        {
            get;
        }

        [DispId(10)]
        IQBStringType Salutation
        {
            get;
        }

        [DispId(11)]
        IQBStringType FirstName
        {
            get;
        }

        [DispId(12)]
        IQBStringType MiddleName
        {
            get;
        }

        [DispId(13)]
        IQBStringType LastName
        {
            get;
        }

        [DispId(14)]
        IQBStringType Suffix
        {
            get;
        }

        [DispId(15)]
        IQBStringType JobTitle
        {
            get;
        }

        /// <summary>
        /// SupervisorRef (16) is a reference, while Department (17) is a plain string. Only the
        /// supervisor can be followed to another record.
        /// </summary>
        [DispId(16)]
        IQBBaseRef SupervisorRef
        {
            get;
        }

        [DispId(17)]
        IQBStringType Department
        {
            get;
        }

        [DispId(18)]
        IQBStringType Description
        {
            get;
        }

        [DispId(19)]
        IQBAmountType TargetBonus
        {
            get;
        }

        /// <summary>
        /// The employee address uses IEmployeeAddress rather than the IAddress type used by the
        /// customer and bill views. Code that handles addresses generically cannot treat the two
        /// the same without adapting.
        /// </summary>
        [DispId(20)]
        IEmployeeAddress EmployeeAddress
        {
            get;
        }

        [DispId(21)]
        IQBStringType PrintAs
        {
            get;
        }

        [DispId(22)]
        IQBStringType Phone
        {
            get;
        }

        [DispId(23)]
        IQBStringType Mobile
        {
            get;
        }

        [DispId(24)]
        IQBStringType Pager
        {
            get;
        }

        [DispId(25)]
        IQBStringType PagerPIN
        {
            get;
        }

        [DispId(26)]
        IQBStringType AltPhone
        {
            get;
        }

        [DispId(27)]
        IQBStringType Fax
        {
            get;
        }

        [DispId(28)]
        IQBStringType SSN
        {
            get;
        }

        [DispId(29)]
        IQBStringType Email
        {
            get;
        }

        [DispId(30)]
        IQBBaseRefList AdditionalContactRefList
        {
            get;
        }

        /// <summary>
        /// EmergencyContacts (31) is a single nested object, separate from AdditionalContactRefList
        /// (30).
        /// </summary>
        [DispId(31)]
        IEmergencyContacts EmergencyContacts
        {
            get;
        }

        /// <summary>
        /// The classification members from 32 to 49 are each a distinct enum wrapper type. They are
        /// read one by one and are not grouped into any sub-object.
        /// </summary>
        [DispId(32)]
        IQBENEmployeeTypeType EmployeeType
        {
            get;
        }

        [DispId(33)]
        IQBENPartOrFullTimeType PartOrFullTime
        {
            get;
        }

        [DispId(34)]
        IQBENExemptType Exempt
        {
            get;
        }

        [DispId(35)]
        IQBENKeyEmployeeType KeyEmployee
        {
            get;
        }

        [DispId(36)]
        IQBENGenderType Gender
        {
            get;
        }

        [DispId(37)]
        IQBDateType HiredDate
        {
            get;
        }

        [DispId(38)]
        IQBDateType OriginalHireDate
        {
            get;
        }

        [DispId(39)]
        IQBDateType AdjustedServiceDate
        {
            get;
        }

        [DispId(40)]
        IQBDateType ReleasedDate
        {
            get;
        }

        [DispId(41)]
        IQBDateType BirthDate
        {
            get;
        }

        [DispId(42)]
        IQBENUSCitizenType USCitizen
        {
            get;
        }

        [DispId(43)]
        IQBENEthnicityType Ethnicity
        {
            get;
        }

        [DispId(44)]
        IQBENDisabledType Disabled
        {
            get;
        }

        [DispId(45)]
        IQBStringType DisabilityDesc
        {
            get;
        }

        [DispId(46)]
        IQBENOnFileType OnFile
        {
            get;
        }

        [DispId(47)]
        IQBDateType WorkAuthExpireDate
        {
            get;
        }

        [DispId(48)]
        IQBENUSVeteranType USVeteran
        {
            get;
        }

        [DispId(49)]
        IQBENMilitaryStatusType MilitaryStatus
        {
            get;
        }

        [DispId(50)]
        IQBStringType AccountNumber
        {
            get;
        }

        [DispId(51)]
        IQBStringType Notes
        {
            get;
        }

        [DispId(52)]
        IAdditionalNotesRetList AdditionalNotesRetList
        {
            get;
        }

        [DispId(53)]
        IQBBaseRef BillingRateRef
        {
            get;
        }

        /// <summary>
        /// EmployeePayrollInfo is a nested object that holds payroll detail outside the flat member
        /// list.
        /// </summary>
        [DispId(54)]
        IEmployeePayrollInfo EmployeePayrollInfo
        {
            get;
        }

        [DispId(55)]
        IQBGUIDType ExternalGUID
        {
            get;
        }

        [DispId(56)]
        IDataExtRetList DataExtRetList
        {
            get;
        }
    }

    /// <summary>
    /// Payment method view, the smallest full view. It has eight members numbered 1, then 4 through
    /// 10, and IsActive at 9 as in the terms and employee views.
    /// </summary>
    public interface IPaymentMethodRet_ListProperties : IQBBase
    {
        [DispId(1)]
        IObjectType Type
        {
            get;
        }

        [DispId(4)]
        IQBIDType ListID
        {
            get;
        }

        [DispId(5)]
        IQBDateTimeType TimeCreated
        {
            get;
        }

        [DispId(6)]
        IQBDateTimeType TimeModified
        {
            get;
        }

        [DispId(7)]
        IQBStringType EditSequence
        {
            get;
        }

        [DispId(8)]
        IQBStringType Name
        {
            get;
        }

        [DispId(9)]
        IQBBoolType IsActive
        {
            get;
        }

        /// <summary>
        /// PaymentMethodType is an enum wrapper and is the last member; no DataExtRetList follows
        /// it.
        /// </summary>
        [DispId(10)]
        IQBENPaymentMethodTypeType PaymentMethodType
        {
            get;
        }
    }

    /* END QBFC16Lib Interop */

} /* namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop */
