/*
 * Lets hand-written SQL reach each table's generated column names through one short, typed prefix.
 * Each nested class declares nothing of its own and only derives from that table's
 * Metadata.ColumnNames.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Column name constants for hand-written SQL; each entry is the table's generated
    /// Metadata.ColumnNames.
    /// </summary>
    public static class CST
    {
        /// <summary>
        /// The derivation compiles only because each ColumnNames class is not sealed. Its static
        /// members are reachable through the derived name, as in CST.Document.
        /// </summary>
        public class ApprovalProcess : ApprovalProcessMetadata.ColumnNames { }
        public class ApprovalProcessGroup : ApprovalProcessGroupMetadata.ColumnNames { }
        public class ApprovalProcessGroupMember : ApprovalProcessGroupMemberMetadata.ColumnNames { }
        public class ApprovalProcessMember : ApprovalProcessMemberMetadata.ColumnNames { }
        public class ApprovalProcessStep : ApprovalProcessStepMetadata.ColumnNames { }
        public class Document : DocumentMetadata.ColumnNames { }
        public class GroupMembership : GroupMembershipMetadata.ColumnNames { }
    }
}
