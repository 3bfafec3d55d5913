namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Named approval dependency consumed by user deletion.
    /// </summary>
    public static class UserApprovalDependencyPolicy
    {
        /// <summary>
        /// Matched case-sensitively and by ordinal comparison.
        /// </summary>
        public const string ActiveStep = "ActiveStep";

        /// <summary>
        /// Blocking verdict for one dependency kind observed by the user-scope
        /// preflight. Active workflow state always blocks. A configured
        /// process whose scope role is reachable also blocks, and so does
        /// orphan configuration that cannot be detached.
        /// </summary>
        public static bool BlocksUserDeletion(string dependencyKind,
            bool approvalProcessScopeIsReachable,
            bool orphanConfigurationCanBeDetached)
        {
            // Any one condition blocks, so deletion goes ahead only for a kind other than
            // ActiveStep, with an unreachable scope and configuration that can be detached.
            return string.Equals(dependencyKind, ActiveStep)
                || approvalProcessScopeIsReachable
                || !orphanConfigurationCanBeDetached;
        }
    }
}
