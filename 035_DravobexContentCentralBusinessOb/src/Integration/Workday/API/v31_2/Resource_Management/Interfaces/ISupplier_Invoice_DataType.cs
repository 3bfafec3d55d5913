/*
 * Declares the v31_2 supplier invoice contract by extending the v29_1 interface, adding accounting
 * and received dates, flags and reference numbers as read-write properties that implementers must
 * supply.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management.Interfaces {
        using System.Xml.Serialization;
        
        
        public interface ISupplier_Invoice_DataType : Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management.Interfaces.ISupplier_Invoice_DataType {
            
            /// <summary>
            /// Browsable(false) and EditorBrowsable Never hide this member from property grids and
            /// IntelliSense, while Obsolete makes the compiler warn on each use and names the
            /// property that replaces it.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            [System.Obsolete("Replaced by Suppliers_Invoice_Number property")]
            string Supplier_Reference_Number {
                get;
                set;
            }
            
            /// <summary>
            /// The date properties are non-nullable DateTime values, so an unset date reads as
            /// DateTime.MinValue rather than null.
            /// </summary>
            System.DateTime Cancel_Accounting_Date {
                get;
                set;
            }
            
            System.DateTime Invoice_Accounting_Date {
                get;
                set;
            }
            
            bool Payment_Practices {
                get;
                set;
            }
            
            System.DateTime Invoice_Received_Date {
                get;
                set;
            }
            
            bool Tax_Only {
                get;
                set;
            }
            
            string Suppliers_Invoice_Number {
                get;
                set;
            }
            
            string Additional_Reference_Number {
                get;
                set;
            }
        }
    }
