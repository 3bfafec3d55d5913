/*
 * Chooses which identifier the test menu's IdPrompt asks the user for.
 */
namespace Dravobex.ContentCentral.ContentDirector.UI.Forms
{
    public enum IdType
    {
        Document,
        User
    }
}
