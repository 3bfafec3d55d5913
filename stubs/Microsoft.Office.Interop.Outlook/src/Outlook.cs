// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the interfaces and members the add-in calls.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    public interface Application
    {
        Inspector ActiveInspector();
    }

    /// <summary>
    /// A window showing one item.
    /// </summary>
    public interface Inspector
    {
        object CurrentItem { get; }

        Microsoft.Office.Core.CommandBars CommandBars { get; }
    }

    /// <summary>
    /// The main Outlook window.
    /// </summary>
    public interface Explorer
    {
    }

    public interface MailItem
    {
        string Subject { get; }

        string Body { get; }

        string SenderName { get; }

        string SenderEmailAddress { get; }

        Recipients Recipients { get; }

        DateTime SentOn { get; }

        DateTime ReceivedTime { get; }

        UserProperties UserProperties { get; }

        void SaveAs(string Path, object Type);

        void Save();

        void Delete();
    }

    /// <summary>
    /// The recipients of a mail, enumerated as Recipient.
    /// </summary>
    public interface Recipients : IEnumerable
    {
    }

    public interface Recipient
    {
        string Name { get; }

        string Address { get; }

        /// <summary>
        /// An OlMailRecipientType value.
        /// </summary>
        int Type { get; }
    }

    public enum OlMailRecipientType
    {
        olOriginator = 0,
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    /// <summary>
    /// Named custom properties stored with an item; the indexer gives null for a name not present.
    /// </summary>
    public interface UserProperties
    {
        UserProperty this[object Index] { get; }

        UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat);
    }

    public interface UserProperty
    {
        object Value { get; set; }

        void Delete();
    }

    public enum OlUserPropertyType
    {
        olText
    }

    public enum OlSaveAsType
    {
        olMSGUnicode
    }
}
