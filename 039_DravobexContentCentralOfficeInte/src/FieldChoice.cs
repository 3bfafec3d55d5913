namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    /// <summary>
    /// One entry of a field's choice list in the upload window's combo editors. NameAndValue is
    /// both the text shown and the value uploaded for the field.
    /// </summary>
    public class FieldChoice
    {
        public FieldChoice(string nameAndValue)
        {
            NameAndValue = nameAndValue;
        }

        public string NameAndValue { get; set; }

        public override string ToString()
        {
            return NameAndValue;
        }
    }
}
