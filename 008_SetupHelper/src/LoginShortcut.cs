namespace SetupHelper
{
    /// <summary>
    /// Holds no state or behaviour; its constructor does nothing.
    /// </summary>
    class LoginShortcut
    {
        public LoginShortcut() {

        }
    }
}
