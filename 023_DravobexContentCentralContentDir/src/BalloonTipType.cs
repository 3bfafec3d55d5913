/*
 * Kinds of balloon tip, fixed at 0 for Other up to 3 for Error.
 */
namespace Dravobex.ContentCentral.ContentDirector
{
    public enum BalloonTipType
    {
        Other = 0,
        Information = 1,
        Warning = 2,
        Error = 3
    }
}
