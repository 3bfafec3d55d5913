/*
 * Abstract dynamic query over SubscriptionAccount. Each property returns a fresh esQueryItem tied
 * to this query, carrying the column name from SubscriptionAccountMetadata and the column's system
 * type. Callers combine these items into conditions and pass them to Where, the way esUIThemev7
 * does with its own query class. Meta points the framework at the shared metadata instance, so
 * queries see the same table, type maps and column set.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
    using System;
    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;

    [Serializable]
    public abstract class esSubscriptionAccountQuery : esDynamicQuery {
        /// <summary>
        /// Returns the shared instance, which is fully set up once SubscriptionAccountMetadata has
        /// been initialized.
        /// </summary>
        override protected IMetadata Meta {
            get {
                return SubscriptionAccountMetadata.Meta();
            }
        }

        #region Query Logic
        /// <summary>
        /// Every read creates a new item, so keeping one in a variable and reading it again give
        /// separate objects for the same column.
        /// </summary>
        public esQueryItem Id {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.Id, esSystemType.Guid);
            }
        }

        /// <summary>
        /// The system type must match the one in the column metadata. Enabled is Boolean here and
        /// in SubscriptionAccountMetadata.
        /// </summary>
        public esQueryItem Enabled {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.Enabled, esSystemType.Boolean);
            }
        }

        public esQueryItem Email {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.Email, esSystemType.String);
            }
        }

        public esQueryItem ZohoCrmAccountId {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.ZohoCrmAccountId, esSystemType.String);
            }
        }

        public esQueryItem BusinessName {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BusinessName, esSystemType.String);
            }
        }

        public esQueryItem ContactFirstName {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.ContactFirstName, esSystemType.String);
            }
        }

        public esQueryItem ContactLastName {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.ContactLastName, esSystemType.String);
            }
        }

        public esQueryItem Phone {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.Phone, esSystemType.String);
            }
        }

        /// <summary>
        /// The billing items refer to nullable columns, so a condition on them can meet NULL values
        /// in the table.
        /// </summary>
        public esQueryItem BillingAddress1 {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingAddress1, esSystemType.String);
            }
        }

        public esQueryItem BillingAddress2 {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingAddress2, esSystemType.String);
            }
        }

        public esQueryItem BillingCity {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingCity, esSystemType.String);
            }
        }

        public esQueryItem BillingState {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingState, esSystemType.String);
            }
        }

        public esQueryItem BillingPostalCode {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingPostalCode, esSystemType.String);
            }
        }

        public esQueryItem BillingCountry {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingCountry, esSystemType.String);
            }
        }

        public esQueryItem BillingCardholder {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingCardholder, esSystemType.String);
            }
        }

        public esQueryItem BillingCardLast4 {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.BillingCardLast4, esSystemType.String);
            }
        }

        /// <summary>
        /// AdminUserId is typed Guid like Id, so comparisons should use Guid values.
        /// </summary>
        public esQueryItem AdminUserId {
            get {
                return new esQueryItem(this, SubscriptionAccountMetadata.ColumnNames.AdminUserId, esSystemType.Guid);
            }
        }
        #endregion
    }
}
