/*
 * Marks four properties of the generated APInvHedRow as required without editing its file, through
 * a MetadataType buddy class whose attributes are matched to the row's properties by name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web.UI;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc
{
    /// <summary>
    /// APInvHedRow object
    /// </summary>
    [MetadataType(typeof(APInvHedRowMetadata))]
    public partial class APInvHedRow : MarshalByRefObject
    {
        #region Metadata Class

        [DisplayName("AP Invoice")]
        private sealed class APInvHedRowMetadata
        {
            /// <summary>
            /// A property here is linked only if its name matches one on APInvHedRow; the types
            /// mirror the generated ones.
            /// </summary>
            [ServiceOperationPropertyMetadata(IsRequired = true)]
            public string InvoiceNum { get; set; }

            [ServiceOperationPropertyMetadata(IsRequired = true)]
            public int? FiscalPeriod { get; set; }

            [ServiceOperationPropertyMetadata(IsRequired = true)]
            public int? VendorNum { get; set; }

            [ServiceOperationPropertyMetadata(IsRequired = true)]
            public string GroupID { get; set; }
        }

        #endregion
    }
}
