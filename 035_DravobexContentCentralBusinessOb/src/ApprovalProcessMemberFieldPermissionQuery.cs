/*
 * Query type for member field permission rows; the string constructor sets the join alias this
 * query uses when joined with others.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects {
    [Serializable]
    public class ApprovalProcessMemberFieldPermissionQuery : esApprovalProcessMemberFieldPermissionQuery {
        public ApprovalProcessMemberFieldPermissionQuery() {

        }

        public ApprovalProcessMemberFieldPermissionQuery(string joinAlias) {
            this.es.JoinAlias = joinAlias;
        }
    }
}
