// Stand-in for the Office command bar interfaces (office.dll) that an Outlook inspector exposes.
namespace Microsoft.Office.Core
{
    public interface _IMsoDispObj
    {
    }

    public interface _CommandBars : _IMsoDispObj
    {
        /// <summary>
        /// The first control matching the given type, id, tag and visibility; Type.Missing leaves
        /// a criterion out.
        /// </summary>
        CommandBarControl FindControl(object Type, object Id, object Tag, object Visible);
    }

    /// <summary>
    /// The command bars of an Office window.
    /// </summary>
    public interface CommandBars : _CommandBars
    {
    }

    public interface CommandBarControl : _IMsoDispObj
    {
        bool Enabled { get; set; }

        void Execute();
    }

    public interface CommandBarButton : CommandBarControl
    {
    }
}
