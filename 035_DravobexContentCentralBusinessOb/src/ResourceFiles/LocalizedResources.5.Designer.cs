#pragma warning disable
namespace Dravobex.ContentCentral.BusinessObjects.ResourceFiles {
    public partial class LocalizedResources {
        
        public static string SR_ReportGenerator_Header_Title {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_Header_Title", resourceCulture);
            }
        }
        
        public static string SR_ReportGenerator_Header_Type {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_Header_Type", resourceCulture);
            }
        }
        
        public static string SR_ReportGenerator_IncompletePacketReport_Missing {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_IncompletePacketReport_Missing", resourceCulture);
            }
        }
        
        public static string SR_ReportGenerator_IncompletePacketReport_Present {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_IncompletePacketReport_Present", resourceCulture);
            }
        }
        
        public static string SR_ReportGenerator_SummaryTotalCapturedOnReport {
            get {
                return ResourceManager.GetString("SR_ReportGenerator_SummaryTotalCapturedOnReport", resourceCulture);
            }
        }
        
        public static string SR_ReportTemplate_HoverForMore {
            get {
                return ResourceManager.GetString("SR_ReportTemplate_HoverForMore", resourceCulture);
            }
        }
        
        public static string SR_ReportTemplate_MatchInputOr {
            get {
                return ResourceManager.GetString("SR_ReportTemplate_MatchInputOr", resourceCulture);
            }
        }
        
        public static string SR_ReportTemplate_SpaceAndSpace {
            get {
                return ResourceManager.GetString("SR_ReportTemplate_SpaceAndSpace", resourceCulture);
            }
        }
        
        public static string SR_ReportTemplateColon {
            get {
                return ResourceManager.GetString("SR_ReportTemplateColon", resourceCulture);
            }
        }
        
        public static string SR_ReprocessMatchingRecordsAfterColon {
            get {
                return ResourceManager.GetString("SR_ReprocessMatchingRecordsAfterColon", resourceCulture);
            }
        }
        
        public static string SR_RetroFolderFileBuildingProcessor_Catalog {
            get {
                return ResourceManager.GetString("SR_RetroFolderFileBuildingProcessor_Catalog", resourceCulture);
            }
        }
        
        public static string SR_RetroFolderFileBuildingProcessor_CatalogRefile {
            get {
                return ResourceManager.GetString("SR_RetroFolderFileBuildingProcessor_CatalogRefile", resourceCulture);
            }
        }
        
        public static string SR_RetroFolderFileBuildingProcessor_MoveDocsToNewDocPathStep_TempToFinalFailed {
            get {
                return ResourceManager.GetString("SR_RetroFolderFileBuildingProcessor_MoveDocsToNewDocPathStep_TempToFinalFailed", resourceCulture);
            }
        }
        
        public static string SR_RetroFolderFileBuildingProcessor_RenameDocsToTempStep_OriginalToTempFailed {
            get {
                return ResourceManager.GetString("SR_RetroFolderFileBuildingProcessor_RenameDocsToTempStep_OriginalToTempFailed", resourceCulture);
            }
        }
        
        public static string SR_ReturnColon {
            get {
                return ResourceManager.GetString("SR_ReturnColon", resourceCulture);
            }
        }
        
        public static string SR_Sage50_ReauthorizationRequired_Body2 {
            get {
                return ResourceManager.GetString("SR_Sage50_ReauthorizationRequired_Body2", resourceCulture);
            }
        }
        
        public static string SR_Sage50_ReauthorizationRequired_Body3 {
            get {
                return ResourceManager.GetString("SR_Sage50_ReauthorizationRequired_Body3", resourceCulture);
            }
        }
        
        public static string SR_Sage50_ReauthorizationRequired_BodyFormat {
            get {
                return ResourceManager.GetString("SR_Sage50_ReauthorizationRequired_BodyFormat", resourceCulture);
            }
        }
        
        public static string SR_Sage50_ReauthorizationRequired_Subject {
            get {
                return ResourceManager.GetString("SR_Sage50_ReauthorizationRequired_Subject", resourceCulture);
            }
        }
        
        public static string SR_Sage50_Sage50CompanyColon {
            get {
                return ResourceManager.GetString("SR_Sage50_Sage50CompanyColon", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AccountCommentFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AccountCommentFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AccountCompIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AccountCompIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AcctDptIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AcctDptIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AcctIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AcctIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AcctNumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AcctNumFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AmountFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AmountFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_AmountForFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_AmountForFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ChqIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ChqIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_CrdNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_CrdNameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_CurrcyIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_CurrcyIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_DepIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_DepIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_DescFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_DescFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_DiscDayFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_DiscDayFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_DiscPerFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_DiscPerFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_DutyAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_DutyAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_DutyPerFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_DutyPerFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ExchRateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ExchRateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_FilledFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_FilledFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_From1FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_From1FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_From2FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_From2FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_From3FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_From3FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_From4FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_From4FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_From5FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_From5FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_InventIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_InventIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_InvLocIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_InvLocIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_InvLocIdLineFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_InvLocIdLineFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_JEntIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_JEntIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_LangPrefFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_LangPrefFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_LineNumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_LineNumFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_NameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_NameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_NetDayFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_NetDayFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_NxtJourIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_NxtJourIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_OrderedFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_OrderedFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_PaidJorFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_PaidJorFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_PartCodeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_PartCodeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_PdTypeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_PdTypeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_PODateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_PODateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_PONumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_PONumFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_PriceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_PriceFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_QuantityFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_QuantityFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_RemainingFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_RemainingFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ReqDateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ReqDateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipperFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipperFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipTo1FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipTo1FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipTo2FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipTo2FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipTo3FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipTo3FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipTo4FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipTo4FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipTo5FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipTo5FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_ShipTo6FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_ShipTo6FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_TarifCdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_TarifCdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_TaxAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_TaxAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_TaxCodeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_TaxCodeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_TaxRevFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_TaxRevFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_TotalFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_TotalFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_UnitsFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_UnitsFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_UnitTypeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_UnitTypeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_UserFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_UserFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50Canada_VenIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50Canada_VenIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_CCTransIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_CCTransIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_ChqIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_ChqIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_CommentFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_CommentFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_CurIdUsedFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_CurIdUsedFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_DateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_DateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_DiscAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_DiscAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_DiscDayFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_DiscDayFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_DiscPerFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_DiscPerFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_DOInvAmtFFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_DOInvAmtFFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_DOInvAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_DOInvAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_ExchRateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_ExchRateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_FreightFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_FreightFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_InvAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_InvAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_InventoryTrackingIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_InventoryTrackingIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_InvLocIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_InvLocIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_JournalDateFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_JournalDateFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_JournalFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_JournalFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_NetDayFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_NetDayFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_OrdTypeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_OrdTypeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_OrgIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_OrgIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_OrgInvFrtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_OrgInvFrtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_OrgInvNumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_OrgInvNumFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_OrigPPIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_OrigPPIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_PPIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_PPIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_PrePAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_PrePAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_RefFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_RefFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_SoldByIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_SoldByIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_SoldByNameFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_SoldByNameFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_Source1FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_Source1FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_Source2FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_Source2FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_Source3FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_Source3FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_TimeFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_TimeFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_TsfInFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_TsfInFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_UGSAcctIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_UGSAcctIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_UserFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_UserFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_UserIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_UserIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_UsingFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_UsingFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTracking_VenCusIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTracking_VenCusIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_AcctDptIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_AcctDptIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_AcctIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_AcctIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_AmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_AmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_BasePriceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_BasePriceFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_CostFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_CostFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_InventIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_InventIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_InventoryTrackingIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_InventoryTrackingIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_InvLocIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_InvLocIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_LineDiscFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_LineDiscFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_LineNumFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_LineNumFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_OrgInvAmtFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_OrgInvAmtFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_OrgInvQtyFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_OrgInvQtyFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_PrcListIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_PrcListIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_PriceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_PriceFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_QtyFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_QtyFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_RevFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_RevFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_SourceFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_SourceFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInventoryTrackingLine_TransFromFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInventoryTrackingLine_TransFromFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_AccountDeptIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_AccountDeptIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_AccountIdFieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_AccountIdFieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_Address1FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_Address1FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_Address2FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_Address2FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_Address3FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_Address3FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_Address4FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_Address4FieldIdLabel", resourceCulture);
            }
        }
        
        public static string SR_Sage50CanadaInvoiceTracking_Address5FieldIdLabel {
            get {
                return ResourceManager.GetString("SR_Sage50CanadaInvoiceTracking_Address5FieldIdLabel", resourceCulture);
            }
        }
    }
}
#pragma warning restore
