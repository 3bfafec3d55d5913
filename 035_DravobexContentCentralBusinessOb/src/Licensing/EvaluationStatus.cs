/*
 * Tells whether an evaluation is active, expired or invalid; the default value 0 is Active.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Licensing {
    #region EvaluationStatus

    public enum EvaluationStatus {
        Active,
        Expired,
        Invalid
    } // enum EvaluationStatus

    #endregion
} // namespace Dravobex.ContentCentral.BusinessObjects.Licensing
