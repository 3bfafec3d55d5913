/*
 * Helpers on the nested ActionType write a supplied or computed value into one field of a
 * document: a given value, a generated number or date range, two joined fields, a sum, a
 * name=value summary, or the result of an external lookup. Most of them follow the same order.
 * They read the document's fields before the change, set the field data, and save the document.
 * Then, inside a DatabaseTransactionScope, they add a minor version recording the changed field
 * and, in most cases, queue a catalog ServiceCommand. Last, they call
 * FinishAndLogDocPropertiesUpdate with the earlier field values. A failure while versioning or
 * queuing is logged and does not undo the field save that came before it, except on the
 * field-selection snapshot path, which rethrows.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
    public abstract partial class ActionType
    {
      /// <summary>
      /// Has two paths. With a field-selection snapshot, it reloads the document and applies the
      /// change inside a transaction. Without one, it writes straight to the caller's document
      /// instance.
      /// </summary>
      protected void UpdateFieldValue(Document doc, User actingUser, DocTypeField docTypeField, string docTypeFieldValue, bool createWorkflowServiceCommand, FieldSelectionValue fieldSelectionSnapshot = null)
      {
      	if (fieldSelectionSnapshot != null)
      	{
      		using (var scope = new DatabaseTransactionScope())
      		{
            // Reload the document from value row under transaction
            // in case this value update was queued in a background thread
            var docAtomic = new Document();
            if (!docAtomic.LoadForPropertyUpdate(doc.Id.Value))
              throw new System.InvalidOperationException("The document being updated no longer exists.");
            // If the stored selection already has the same content as the snapshot, the scope is
            // completed and the method returns. No save, version, service command or property log
            // is produced, so a repeated queued update with an unchanged selection does nothing.
            if (FieldSelectionValue.ContentEquals(docAtomic.GetFieldSelectionValue(docTypeField.Id.Value), fieldSelectionSnapshot))
            {
              scope.Complete();
              return;
            }
      			// Changes go to the freshly reloaded docAtomic, not to the doc argument. This
      			// method does not refresh the caller's instance.
      			UpdateFieldValueCore(docAtomic, actingUser, docTypeField, docTypeFieldValue, createWorkflowServiceCommand, fieldSelectionSnapshot);
      			scope.Complete();
      		}
      	}
      	else
      	{
      		// No reload and no outer transaction here: the caller's instance is changed and saved
      		// as it stands.
      		UpdateFieldValueCore(doc, actingUser, docTypeField, docTypeFieldValue, createWorkflowServiceCommand, null);
      	}
      }

      /// <summary>
      /// Order matters: the before-change field values are captured first, then the value is set
      /// and saved, then the version and catalog command are written, and
      /// FinishAndLogDocPropertiesUpdate receives the before-state last.
      /// </summary>
      private void UpdateFieldValueCore(Document doc, User actingUser, DocTypeField docTypeField, string docTypeFieldValue, bool createWorkflowServiceCommand, FieldSelectionValue fieldSelectionSnapshot)
      {
        LogHelper.Log(string.Format(
          "UpdateFieldValue: doc.GetFieldsAndValues() for Document: {0}",
          doc.Id.Value), System.Diagnostics.TraceEventType.Verbose, "Workflow");
      	// Both snapshots must be taken before any write so that the finishing step can compare old
      	// and new values. Selection values are captured only on the snapshot path and are null
      	// otherwise.
      	var docFieldsBeforeChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
      	var fieldSelectionSnapshotsBefore = fieldSelectionSnapshot == null ? null : doc.GetFieldSelectionValues();

        try
        {
          // Numeric field with zero fill:
          // If zero-fill is true, format the value to the field's decimal places.
          // If zero-fill is false, format the value to no decimal places.
          if (fieldSelectionSnapshot == null && docTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
          {
            if (docTypeField.DecimalLength.HasValue)
            {
              if (docTypeField.DecimalLength.Value > 0)
              {
                if (docTypeField.ZeroFillDecimal.HasValue)
                {
                  LogHelper.Log(string.Format(
                    "UpdateFieldValue: NumericZeroFill fix for Document: {0}",
                    doc.Id.Value), System.Diagnostics.TraceEventType.Verbose, "Workflow");
                  if (docTypeField.ZeroFillDecimal.Value)
                  {
                    // "5" with DecimalLength 2 becomes "5.00" via the "N2" format. N formatting
                    // also inserts the current culture's group separators, so "1234" becomes
                    // "1,234.00" under an en-US style culture. int.Parse rejects input such as
                    // "1.5"; the exception lands in the empty catch and the value is kept exactly
                    // as given.
                    int newValue = int.Parse(docTypeFieldValue);
                    docTypeFieldValue = newValue.ToString("N" + docTypeField.DecimalLength.Value.ToString());
                  }
                  else
                  {
                    int newValue = int.Parse(docTypeFieldValue);
                    // With zero fill off, "1234" becomes "1,234" under an en-US style culture. Any
                    // decimal places the field allows are not shown.
                    docTypeFieldValue = newValue.ToString("N0");
                  }
                }
              }
            }
          }
        }
        catch { }

        LogHelper.Log(string.Format(
          "UpdateFieldValue: doc.SetFieldData() for Document: {0}, Value: {1}",
          doc.Id.Value, docTypeFieldValue), System.Diagnostics.TraceEventType.Verbose, "Workflow");
        // On the snapshot path the selection is stored instead of plain field data. Its Projection
        // then replaces the value, so the version XML and the error log below carry the projected
        // text.
        if (fieldSelectionSnapshot != null)
        {
          doc.SetFieldSelectionSnapshot(docTypeField.Id.Value, fieldSelectionSnapshot);
          docTypeFieldValue = fieldSelectionSnapshot.Projection; // Display the same value
        }
        else
          doc.SetFieldData(docTypeField.Id.Value, docTypeFieldValue);
        // Set before saving so that the new modification time is persisted in the same save.
        doc.ModifiedUtc = DateTime.UtcNow;
        LogHelper.Log(string.Format(
          "UpdateFieldValue: doc.Save() for Document: {0}",
          doc.Id.Value), System.Diagnostics.TraceEventType.Verbose, "Workflow");
        // The non-snapshot path runs doc.Save through SqlDeadlockRetry.ExecuteWrite, labelled for
        // the workflow log.
        if (fieldSelectionSnapshot != null)
          doc.Save(); // No deadlock retry when updating a DocumentFieldSelectionValue
      	else
	        SqlDeadlockRetry.ExecuteWrite(doc.Save, "Workflow Update Field document save", "Workflow");

        // Holds the single changed field, keyed by the field's Name, for the version XML.
        var fieldsByName = new Dictionary<string, string>();
        try
        {
          LogHelper.Log(string.Format(
            "UpdateFieldValue: Increment version minor for Document: {0}",
            doc.Id.Value), System.Diagnostics.TraceEventType.Verbose, "Workflow");
          // scope.Complete is reached only after both the version and the service command have
          // been saved. Any exception before that point skips it.
          using (var scope = new DatabaseTransactionScope())
          {
            // Adds a minor version attributed to the acting user's domain name and marked as a
            // Properties change.
            var docVersion = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.Properties, true);
            fieldsByName.Add(docTypeField.Name, docTypeFieldValue);
            // The XML starts from the one changed name/value pair. The document's current
            // field-selection values, keyed by name, are then added to it.
            docVersion.XmlKeyValuePairs = FieldSelectionXml.AddByName(Document.FieldsByNameToXml(fieldsByName), doc.GetFieldSelectionValuesByName());
            docVersion.Save();

            LogHelper.Log(string.Format(
              "UpdateFieldValue: Create Catalog ServiceCommand for Document: {0}",
              doc.Id.Value), System.Diagnostics.TraceEventType.Verbose, "Workflow");
            // To prevent a busy queue GROUP document updates by catalog/Listed
            // This step takes the docVersionId of the update just made and compbines it with updates
            // still in the queue for the document it just updated.  By doing this, the catalog listed
            // conxtant doesn't get updated every time, but periodically will be cut to give ECommerce
            // updated field values
            var sc = new ServiceCommand();
            // The command targets the catalog of the document's doc type. Its id list holds one
            // entry, the id of the document's current major version.
            sc.AddNew();
            var docVersionIds = new List<Guid>();
            docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
            sc.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);
            sc.Save();
            scope.Complete();
          }
        }
        catch (Exception ex)
        {
          // Only the non-snapshot path swallows the error. There the field value was already saved
          // above and stays saved even though no version or catalog command was written.
          if (fieldSelectionSnapshot != null)
            throw; // To allow FieldSelectionActivityWorkflowAction to see the complete stack trace
          LogHelper.Log(
            string.Format("Workflow - {0} failed to save version increment and catalog ServiceCommand (rolled back). Document = {1}; DocTypeField = {2}; Value = {3}; Exception = {4}",
              ActionDescription, doc.Id.Value.ToString(), docTypeField.Id.Value.ToString(), docTypeFieldValue, ex.Message),
            System.Diagnostics.TraceEventType.Error,
            "Workflow");
        }

        LogHelper.Log(string.Format(
          "UpdateFieldValue: to FinishAndLogDocPropertiesUpdate() for Document: {0}",
          doc.Id.Value), System.Diagnostics.TraceEventType.Verbose, "Workflow");
        // Runs even when the version step failed and was logged, so the properties update is still
        // finished for a saved value.
        FinishAndLogDocPropertiesUpdate(doc, actingUser, docFieldsBeforeChange, createWorkflowServiceCommand, fieldSelectionSnapshotsBefore);
      }

      /// <summary>
      /// Reads a start field and an end field, expands the range between them into a
      /// space-separated list, and writes it to a multi-line output field. Date pairs give one
      /// formatted date per day. Numeric pairs, or text values containing a counter, give one entry
      /// per integer. Any missing, empty, mismatched or non-increasing input leads to a return
      /// without writing anything.
      /// </summary>
      protected void GenerateFieldRange(Document doc, User actingUser, DocTypeField fieldStart, DocTypeField fieldEnd, DocTypeField fieldOutput)
      {
        // The output field must be multi-lined to enable range values
        if (!fieldOutput.MultiLineText.Value)
          return;

        var docFieldsBeforeChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

        // Defaults for the range parser. prefixStart and prefixEnd are character indexes in the
        // start text: where its zero padding begins and where its counter ends. A value of -1
        // means not found.
        var dateRangeStart = false;
        var numberStart = 0;
        var numberEnd = 0;
        var constantLeft = "";
        var constantRight = "";
        var rangeStartDate = DateTime.Now;
        var rangeEndDate = DateTime.Now;
        // Matches a single ASCII digit. Each test below is applied to one character at a time.
        var regx = new Regex("[0-9]");
        var prefixStart = -1;
        var prefixEnd = -1;

        // The DocumentField row supplies the typed Date and Numeric values. Text values are read
        // from the before-change dictionary instead, but the row must still load or the method
        // returns.
        DocumentField docField = new DocumentField();

        // Load the Document Field Range Start Value
        if (!docField.LoadByDocumentAndFieldName(doc.Id.Value, doc.DocTypeId.Value, fieldStart.Name))
          return;

        // Does the document have the Document Field Range Start Value
        if (!docFieldsBeforeChange.ContainsKey(fieldStart.Id.Value))
          return;

        // An empty start value cannot define a range.
        if (string.IsNullOrEmpty(docFieldsBeforeChange[fieldStart.Id.Value]))
          return;

        // Only Date, Numeric and Text are handled. Any other type leaves numberStart at 0 and
        // falls through to the end-field checks.
        switch (fieldStart.DataTypeEnum)
        {
          case DocTypeFieldDataType.Date:
            dateRangeStart = true;
            rangeStartDate = docField.IndexFieldDate.Value;
            break;
          case DocTypeFieldDataType.Numeric:
            // The cast drops any fractional part, so a stored 12.9 starts the range at 12.
            numberStart = (int)docField.IndexFieldNumeric.Value;
            break;
          case DocTypeFieldDataType.Text:
            // Splits the text into constantLeft, an integer counter, and constantRight. For
            // example, "INV007" gives "INV", counter 7 and zero padding at indexes 3 to 5, while
            // "A12B" gives "A", counter 12 and "B".
            string startVal = docFieldsBeforeChange[fieldStart.Id.Value];
            string startNumber = "";
            bool foundTextLeft = true;
            bool foundSplitter = false;
            bool foundZeroPad = false;

            for (int x = 0; x < startVal.Length; x++)
            {
              string chr = startVal[x].ToString();

              // A digit extends the counter only if no separator text has appeared since the last
              // digit, and only if it is not a zero directly after leading text. Such a zero is
              // treated as padding instead.
              if (regx.IsMatch(chr) && !foundSplitter && !(chr == "0" && (foundTextLeft | foundSplitter)))
              {
                foundTextLeft = false;
                foundSplitter = false;
                startNumber += chr;
                prefixEnd = x;
              }
              else if (foundTextLeft)
              {
                // Characters before the counter go to constantLeft. The first padding zero records
                // prefixStart; for "INV007" that is index 3.
                constantLeft += chr;
                if (chr == "0")
                {
                  foundZeroPad = true;
                  if (prefixStart == -1)
                    prefixStart = x;
                }
                else if (foundZeroPad)
                {
                  // A zero run followed by a non-digit, as in "A0-", makes the counter "0". The
                  // character that ended the run becomes the start of constantRight.
                  startNumber = "0";
                  prefixEnd = x - 1;
                  constantLeft = constantLeft.Substring(0, constantLeft.Length - 1);
                  foundZeroPad = false;
                  foundTextLeft = false;
                  foundSplitter = true;
                  constantRight = chr;
                }
              }
              else
              {
                // After the counter, non-digits collect in constantRight. If another digit
                // follows, the earlier counter and that text are folded into constantLeft, so only
                // the last digit run counts. For example, "A1-5" yields "A1-" and counter 5.
                foundSplitter = true;

                if (regx.IsMatch(chr))
                {
                  foundSplitter = false;
                  if (startNumber == "0")
                  {
                    constantLeft += constantRight;
                  }
                  else
                  {
                    constantLeft = constantLeft + startNumber + constantRight;
                  }
                  constantRight = "";
                  // A zero at the start of a new digit run restarts padding tracking from this
                  // index, and the counter is emptied again.
                  if (chr == "0")
                  {
                    foundTextLeft = true;
                    constantLeft += chr;
                    startNumber = "";
                    foundZeroPad = true;
                    prefixStart = x;
                  }
                  else
                  {
                    startNumber = chr;
                    prefixEnd = x;
                    prefixStart = -1;
                  }
                }
                else
                  constantRight += chr;
              }
            }

            // A value ending in zeros only, such as "A00", gets counter 0 with padding from index
            // 1 to 2, which is a width of 2.
            if (string.IsNullOrEmpty(startNumber) & foundTextLeft & foundZeroPad)
            {
              startNumber = "0";
              prefixEnd = startVal.Length - 1;
            }
            // Removes the padding zeros from the stored prefix, so "INV00" is cut back to "INV".
            // Padding is re-added later by width.
            if (prefixStart > -1)
              constantLeft = constantLeft.Substring(0, prefixStart);

            // Text with no usable digits yields no range.
            if (!int.TryParse(startNumber, out numberStart))
              return;

            break;
        }

        // A fresh instance is loaded for the end field so that no values from the start row carry
        // over.
        docField = new DocumentField();

        // Load the Document Field Range End Value
        if (!docField.LoadByDocumentAndFieldName(doc.Id.Value, doc.DocTypeId.Value, fieldEnd.Name))
          return;

        // Does the document have the Document Field Range End Value
        if (!docFieldsBeforeChange.ContainsKey(fieldEnd.Id.Value))
          return;

        if (string.IsNullOrEmpty(docFieldsBeforeChange[fieldEnd.Id.Value]))
          return;

        // A date range needs a Date end field. For other start types the end type is not checked
        // against the start type here.
        if (dateRangeStart && fieldEnd.DataTypeEnum != DocTypeFieldDataType.Date)
          return;

        switch (fieldEnd.DataTypeEnum)
        {
          case DocTypeFieldDataType.Date:
            rangeEndDate = docField.IndexFieldDate.Value;
            break;
          case DocTypeFieldDataType.Numeric:
            numberEnd = (int)docField.IndexFieldNumeric.Value;
            break;
          case DocTypeFieldDataType.Text:
            // Parses the end text the same way as the start text. prefixEnd2 records where the end
            // value's padding or counter begins, so that reConstantLeft can be trimmed to the same
            // shape as constantLeft.
            string endVal = docFieldsBeforeChange[fieldEnd.Id.Value];
            string endNumber = "";
            string reConstantLeft = "";
            string reConstantRight = "";
            int prefixEnd2 = -1;
            bool foundTextLeft = true;
            bool foundSplitter = false;
            bool foundZeroPad = false;

            for (int x = 0; x < endVal.Length; x++)
            {
              string chr = endVal[x].ToString();

              if (regx.IsMatch(chr) && !foundSplitter && !(chr == "0" && (foundTextLeft | foundSplitter)))
              {
                foundTextLeft = false;
                foundSplitter = false;
                endNumber += chr;
                // When the start was padded, the first counter digit of the end marks the trim
                // point. For example, with a start of "INV007", an end of "INV12" trims to "INV"
                // at index 3.
                if (prefixStart > -1 && prefixEnd2 == -1)
                  prefixEnd2 = x;
              }
              else if (foundTextLeft)
              {
                reConstantLeft += chr;
                if (chr == "0")
                {
                  foundZeroPad = true;
                  if (prefixEnd2 == -1)
                    prefixEnd2 = x;
                }
                else if (foundZeroPad)
                {
                  endNumber = "0";
                  reConstantLeft = reConstantLeft.Substring(0, reConstantLeft.Length - 1);
                  foundZeroPad = false;
                  foundTextLeft = false;
                  foundSplitter = true;
                  reConstantRight = chr;
                }
              }
              else
              {
                foundSplitter = true;

                if (regx.IsMatch(chr))
                {
                  foundSplitter = false;
                  if (endNumber == "0")
                  {
                    reConstantLeft += reConstantRight;
                  }
                  else
                  {
                    reConstantLeft = reConstantLeft + endNumber + reConstantRight;
                  }
                  reConstantRight = "";
                  if (chr == "0")
                  {
                    foundTextLeft = true;
                    reConstantLeft += chr;
                    endNumber = "";
                    prefixEnd2 = x;
                  }
                  else
                  {
                    endNumber = chr;
                    prefixEnd2 = -1;
                  }
                }
                else
                  reConstantRight += chr;
              }
            }

            if (prefixEnd2 > -1)
              reConstantLeft = reConstantLeft.Substring(0, prefixEnd2);

            // Prefix and suffix must match those of the start, ignoring case. The start's versions
            // are the ones used in the output. When the start was not Text, both of its constants
            // are empty.
            if (string.Compare(constantLeft, reConstantLeft, StringComparison.InvariantCultureIgnoreCase) != 0)
              return;

            if (string.Compare(constantRight, reConstantRight, StringComparison.InvariantCultureIgnoreCase) != 0)
              return;

            if (!int.TryParse(endNumber, out numberEnd))
              return;

            break;
        }

        string newValue = "";

        if (dateRangeStart)
        {
          // Equal or reversed dates produce nothing. A start two days before the end produces
          // three entries.
          if (rangeStartDate >= rangeEndDate)
            return;
          for (DateTime currentDate = rangeStartDate; currentDate <= rangeEndDate; currentDate = currentDate.Add(TimeSpan.FromDays(1)))
          {
            // Every day is formatted with the start field's Format string, and entries are joined
            // with single spaces.
            string formatted = currentDate.ToString(fieldStart.Format);
            if (!string.IsNullOrEmpty(newValue))
              newValue += " ";
            newValue += formatted;
          }
        }
        else
        {
          // Equal or reversed numbers produce nothing. A range from 7 to 12 produces six entries.
          if (numberStart >= numberEnd)
            return;

          int zeroPadLength = 0;
          // The width covers the padding zeros plus the counter digits. For "INV007" that is 5 - 3
          // + 1 = 3, giving "INV007 INV008 … INV012".
          if (prefixStart > -1 && prefixEnd > prefixStart)
            zeroPadLength = prefixEnd - prefixStart + 1;

          for (int num = numberStart; num <= numberEnd; num++)
          {
            string outNum = num.ToString();
            if (!string.IsNullOrEmpty(newValue))
              newValue += " ";
            if (zeroPadLength > 0)
              outNum = outNum.PadLeft(zeroPadLength, '0');
            newValue += constantLeft + outNum + constantRight;
          }
        }

        try
        {
          // Uses a plain doc.Save with no deadlock retry. The version and catalog command follow
          // in their own transaction.
          doc.SetFieldData(fieldOutput.Id.Value, newValue);
          doc.ModifiedUtc = DateTime.UtcNow;
          doc.Save();

          var fieldsByName = new Dictionary<string, string>();
          try
          {
            using (var scope = new DatabaseTransactionScope())
            {
              var docVersion = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.Properties, true);
              fieldsByName.Add(fieldOutput.Name, newValue);
              docVersion.XmlKeyValuePairs = Document.FieldsByNameToXml(fieldsByName);
              docVersion.Save();

              // To prevent a busy queue GROUP document updates by catalog/Listed
              // This step takes the docVersionId of the update just made and compbines it with updates
              // still in the queue for the document it just updated.  By doing this, the catalog listed
              // conxtant doesn't get updated every time, but periodically will be cut to give ECommerce
              // updated field values
              var sc = new ServiceCommand();
              sc.AddNew();
              var docVersionIds = new List<Guid>();
              docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
              sc.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);
              sc.Save();
              scope.Complete();
            }
          }
          catch (Exception ex)
          {
            LogHelper.Log(
              string.Format("Workflow - {0} failed to save version increment and catalog ServiceCommand (rolled back). Document = {1}; DocTypeField = {2}; Value = {3}; Exception = {4}",
                ActionDescription, doc.Id.Value.ToString(), fieldOutput.Id.Value.ToString(), newValue, ex.Message),
              System.Diagnostics.TraceEventType.Error,
              "Workflow");
          }
          // Passes true so that the finishing step is asked to create a workflow service command.
          FinishAndLogDocPropertiesUpdate(doc, actingUser, docFieldsBeforeChange, true, null);
        }
        catch (Exception ex)
        {
          // Catches failures of the field set, the save or the finishing step. The version failure
          // above is caught separately and does not reach this handler.
          LogHelper.Log(
            string.Format("WorkflowAction: GenerateFieldRange: Failed to set value for output field '{0}' on document id '{1}'; Exception: {2}", fieldOutput.Name, doc.Id.Value.ToString("N"), ex.Message),
            System.Diagnostics.TraceEventType.Error,
            "Workflow");
        }
      }

      /// <summary>
      /// Joins the values of two global fields with a separator and writes the result to a
      /// destination global field. Each global field is first resolved to the document type's own
      /// field, and the method stops with a verbose log if any of the three fields is missing.
      /// </summary>
      protected void CombineGlobalFields(Document doc, User actingUser, DocTypeField source1, DocTypeField source2, DocTypeField destination, string separatorCharacter)
      {
        var docFieldsBeforeChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
        // LoadByGlobalField maps the global field id to the field defined on this document's type.
        // Values are then read through that field's id.
        var docField = new DocTypeField();

        // Lookup Source1 Field
        if (!docField.LoadByGlobalField(doc.DocTypeId.Value, source1.Id.Value))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CombineGlobalFields: Source 1 Field '{0}' does not exist on document type '{1}'", source1.Name, doc.UpToDocTypeByDocTypeId.Name),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
          return;
        }

        // Load Source2 Field
        var docTwo = new DocTypeField();
        if (!docTwo.LoadByGlobalField(doc.DocTypeId.Value, source2.Id.Value))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CombineGlobalFields: Source 2 Field '{0}' does not exist on document type '{1}, document id {2}'", source2.Name, doc.UpToDocTypeByDocTypeId.Name, doc.Id.Value.ToString("N")),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
          return;
        }

        var destTwo = new DocTypeField();
        if (!destTwo.LoadByGlobalField(doc.DocTypeId.Value, destination.Id.Value))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CombineGlobalFields: Destination Field '{0}' does not exist on document type '{1}', document id {2}", destination.Name, doc.UpToDocTypeByDocTypeId.Name, doc.Id.Value.ToString("N")),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
          return;
        }

        // An empty source value is only logged; the join still happens.
        var val1 = doc.GetFieldData(docField.Id.Value, null);
        if (string.IsNullOrEmpty(val1))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CombineGlobalFields: Source 1 Field '{0}' is empty for document id '{1}'", docField.Name, doc.Id.Value.ToString("N")),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
        }

        var val2 = doc.GetFieldData(docTwo.Id.Value, null);
        if (string.IsNullOrEmpty(val2))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CombineGlobalFields: Source 2 Field '{0}' is empty for document id '{1}'", docTwo.Name, doc.Id.Value.ToString("N")),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
        }

        // String concatenation treats null as empty. "Red" and "XL" with "-" give "Red-XL", and an
        // empty first value with "B" gives "-B".
        string newValue = val1 + separatorCharacter + val2;

        try
        {
          doc.SetFieldData(destTwo.Id.Value, newValue);
          doc.ModifiedUtc = DateTime.UtcNow;
          doc.Save();

          var fieldsByName = new Dictionary<string, string>();
          try
          {
            using (var scope = new DatabaseTransactionScope())
            {
              var docVersion = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.Properties, true);
              // The version records the value under the global field's Name, while the data itself
              // was written through the resolved destTwo id.
              fieldsByName.Add(destination.Name, newValue);
              docVersion.XmlKeyValuePairs = Document.FieldsByNameToXml(fieldsByName);
              docVersion.Save();

              // To prevent a busy queue GROUP document updates by catalog/Listed
              // This step takes the docVersionId of the update just made and compbines it with updates
              // still in the queue for the document it just updated.  By doing this, the catalog listed
              // conxtant doesn't get updated every time, but periodically will be cut to give ECommerce
              // updated field values
              var sc = new ServiceCommand();
              sc.AddNew();
              var docVersionIds = new List<Guid>();
              docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
              sc.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);
              sc.Save();
              scope.Complete();
            }
          }
          catch (Exception ex)
          {
            LogHelper.Log(
              string.Format("Workflow - {0} failed to save version increment and catalog ServiceCommand (rolled back). Document = {1}; DocTypeField = {2}; Value = {3}; Exception = {4}",
                ActionDescription, doc.Id.Value.ToString(), destTwo.Id.Value.ToString(), newValue, ex.Message),
              System.Diagnostics.TraceEventType.Error,
              "Workflow");
          }
          // Passes true so that the finishing step is asked to create a workflow service command.
          FinishAndLogDocPropertiesUpdate(doc, actingUser, docFieldsBeforeChange, true, null);
        }
        catch (Exception ex)
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CombineGlobalFields: Failed to set value for destination field '{0}' on document id '{1}'; Exception: {2}", destTwo.Name, doc.Id.Value.ToString("N"), ex.Message),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
        }
      }

      /// <summary>
      /// Adds the numeric values of the listed global fields and writes the total to a destination
      /// global field. Source fields missing from the document type are skipped with a verbose log.
      /// </summary>
      protected void SumGlobalFieldValues(Document doc, User actingUser, List<Guid> docTypeFieldIds,DocTypeField destination)
      {
        var docFieldsBeforeChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
        decimal sumValue = 0;
        foreach (Guid id in docTypeFieldIds)
        {
          var docField = new DocTypeField();
          // A missing source does not stop the sum; it simply contributes nothing.
          if (!docField.LoadByGlobalField(doc.DocTypeId.Value, id))
          {
            LogHelper.Log(
              string.Format("WorkflowAction: SumGlobalFieldValues: Source Field '{0}' does not exist on document type '{1}' for document '{2}'", id.ToString(), doc.UpToDocTypeByDocTypeId.Name, doc.Id.Value.ToString("N")),
              System.Diagnostics.TraceEventType.Verbose,
              "Workflow");
            continue;
          }
          // With values 1.5 and 2 the total is 3.5. An empty or fully unresolved list leaves the
          // total at 0.
          sumValue += doc.GetNumericFieldData(docField.Id.Value);
        }

        // The destination is resolved only after summing. If it is missing, the computed total is
        // discarded and nothing is saved.
        var destTwo = new DocTypeField();
        if (!destTwo.LoadByGlobalField(doc.DocTypeId.Value, destination.Id.Value))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: SumGlobalFieldValues: Destination Field '{0}' does not exist on document type '{1}' for document id {2}", destination.Name, doc.UpToDocTypeByDocTypeId.Name, doc.Id.Value.ToString("N")),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
          return;
        }

        try
        {
          // decimal.ToString uses the current culture, so the decimal separator in the stored text
          // follows that culture.
          doc.SetFieldData(destTwo.Id.Value, sumValue.ToString());
          doc.ModifiedUtc = DateTime.UtcNow;
          doc.Save();

          var fieldsByName = new Dictionary<string, string>();
          try
          {
            using (var scope = new DatabaseTransactionScope())
            {
              var docVersion = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.Properties, true);
              fieldsByName.Add(destination.Name, sumValue.ToString());
              docVersion.XmlKeyValuePairs = Document.FieldsByNameToXml(fieldsByName);
              docVersion.Save();

              // To prevent a busy queue GROUP document updates by catalog/Listed
              // This step takes the docVersionId of the update just made and compbines it with updates
              // still in the queue for the document it just updated.  By doing this, the catalog listed
              // conxtant doesn't get updated every time, but periodically will be cut to give ECommerce
              // updated field values
              var sc = new ServiceCommand();
              sc.AddNew();
              var docVersionIds = new List<Guid>();
              docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
              sc.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);
              sc.Save();
              scope.Complete();
            }
          }
          catch (Exception ex)
          {
            LogHelper.Log(
              string.Format("Workflow - {0} failed to save version increment and catalog ServiceCommand (rolled back). Document = {1}; DocTypeField = {2}; Value = {3}; Exception = {4}",
                ActionDescription, doc.Id.Value.ToString(), destTwo.Id.Value.ToString(), sumValue.ToString(), ex.Message),
              System.Diagnostics.TraceEventType.Error,
              "Workflow");
          }
          // Passes false, so the finishing step is not asked for a workflow service command.
          FinishAndLogDocPropertiesUpdate(doc, actingUser, docFieldsBeforeChange, false, null);
        }
        catch (Exception ex)
        {
          LogHelper.Log(
            string.Format("WorkflowAction: SumGlobalFieldValues: Failed to set value for destination field '{0}' on document id '{1}'; Exception: {2}", destTwo.Name, doc.Id.Value.ToString("N"), ex.Message),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
        }
      }

      /// <summary>
      /// Builds "DisplayName=value" pairs for the listed global fields, joins them with the
      /// separator, and writes the text to a destination global field. Unresolved source fields are
      /// left out with a verbose log.
      /// </summary>
      protected void CreateGlobalFieldNameAndValueSummary(Document doc, User actingUser, List<Guid> docTypeFieldIds, DocTypeField destination, string separator)
      {
        var docFieldsBeforeChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
        var summary = string.Empty;
        foreach (Guid id in docTypeFieldIds)
        {
          var docField = new DocTypeField();
          if (!docField.LoadByGlobalField(doc.DocTypeId.Value, id))
          {
            LogHelper.Log(
              string.Format("WorkflowAction: CreateGlobalFieldNameAndValueSummary: Source Field '{0}' does not exist on document type '{1}' for document '{2}'", id.ToString(), doc.UpToDocTypeByDocTypeId.Name, doc.Id.Value.ToString("N")),
              System.Diagnostics.TraceEventType.Verbose,
              "Workflow");
            continue;
          }
          // The separator goes only between entries. Color=Red and Size=XL with "; " give
          // "Color=Red; Size=XL", and a field with no value contributes "Size=".
          if (!string.IsNullOrEmpty(summary))
            summary += separator;
          summary += docField.DisplayName + "=" + doc.GetFieldData(docField.Id.Value, null);
        }

        // As in the sum helper, a missing destination means the built summary is dropped without
        // saving.
        var destTwo = new DocTypeField();
        if (!destTwo.LoadByGlobalField(doc.DocTypeId.Value, destination.Id.Value))
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CreateGlobalFieldNameAndValueSummary: Destination Field '{0}' does not exist on document type '{1}' for document id {2}", destination.Name, doc.UpToDocTypeByDocTypeId.Name, doc.Id.Value.ToString("N")),
            System.Diagnostics.TraceEventType.Verbose, 
            "Workflow");
          return;
        }

        try
        {
          // An empty or fully unresolved id list writes an empty string to the destination.
          doc.SetFieldData(destTwo.Id.Value, summary);
          doc.ModifiedUtc = DateTime.UtcNow;
          doc.Save();

          var fieldsByName = new Dictionary<string, string>();
          try
          {
            using (var scope = new DatabaseTransactionScope())
            {
              var docVersion = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.Properties, true);
              fieldsByName.Add(destination.Name, summary);
              docVersion.XmlKeyValuePairs = Document.FieldsByNameToXml(fieldsByName);
              docVersion.Save();

              // To prevent a busy queue GROUP document updates by catalog/Listed
              // This step takes the docVersionId of the update just made and compbines it with updates
              // still in the queue for the document it just updated.  By doing this, the catalog listed
              // conxtant doesn't get updated every time, but periodically will be cut to give ECommerce
              // updated field values
              var sc = new ServiceCommand();
              sc.AddNew();
              var docVersionIds = new List<Guid>();
              docVersionIds.Add(doc.CurrentVersionMajor.Id.Value);
              sc.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, docVersionIds);
              sc.Save();
              scope.Complete();
            }
          }
          catch (Exception ex)
          {
            LogHelper.Log(
              string.Format("Workflow - {0} failed to save version increment and catalog ServiceCommand (rolled back). Document = {1}; DocTypeField = {2}; Value = {3}; Exception = {4}",
                ActionDescription, doc.Id.Value.ToString(), destTwo.Id.Value.ToString(), summary, ex.Message),
              System.Diagnostics.TraceEventType.Error,
              "Workflow");
          }
          // Passes false, so no workflow service command is requested from the finishing step.
          FinishAndLogDocPropertiesUpdate(doc, actingUser, docFieldsBeforeChange, false, null);
        }
        catch (Exception ex)
        {
          LogHelper.Log(
            string.Format("WorkflowAction: CreateGlobalFieldNameAndValueSummary: Failed to set value for destination field '{0}' on document id '{1}'; Exception: {2}", destTwo.Name, doc.Id.Value.ToString("N"), ex.Message),
            System.Diagnostics.TraceEventType.Verbose,
            "Workflow");
        }
      }

      /// <summary>
      /// Delegates the external lookup to PerformFieldLookupCore, which returns the changed values
      /// keyed by field id along with the before-state and a resave flag. Only when the flag is set
      /// does this method save the document, add a minor version and finish the update.
      /// </summary>
      protected void PerformFieldLookup(Document doc, User actingUser, DocTypeFieldExternalLookup lookup)
      {
      	Dictionary<Guid, string> fieldValuesToUpdateById;
      	Dictionary<Guid, string> docFieldsBeforeChange; // For logging
      	bool shouldResave;
        fieldValuesToUpdateById = PerformFieldLookupCore(doc, actingUser, lookup, doc.Id.Value, out docFieldsBeforeChange, out shouldResave);
        // When no resave is signalled, nothing is saved, versioned or logged here.
        if (shouldResave)
        {
          doc.Save();
          try
          {
            using (var scope = new DatabaseTransactionScope())
            {
              var docVersion = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.Properties, true);
              // Field ids are converted to names so the version XML uses the same name-keyed form
              // as the other helpers. Unlike them, no catalog ServiceCommand is queued.
              docVersion.XmlKeyValuePairs = Document.FieldsByNameToXml(Document.ConvertFieldsByIdToName(fieldValuesToUpdateById));
              docVersion.Save();
              scope.Complete();
            }
          }
          catch (Exception ex)
          {
            LogHelper.Log(
              string.Format("Workflow - {0} failed to save version increment (rolled back). Document = {1}; Lookup = {2}; ChangedFieldCount = {3}; Exception = {4}",
                ActionDescription, doc.Id.Value.ToString(), lookup.Id.Value.ToString(), fieldValuesToUpdateById.Count, ex.Message),
              System.Diagnostics.TraceEventType.Error,
              "Workflow");
          }
          // Runs even if versioning failed and was logged, because the document save above has
          // already happened.
          FinishAndLogDocPropertiesUpdate(doc, actingUser, docFieldsBeforeChange, true, null);
        }
      }

      /// <summary>
      /// The post-scan variant uses its own core lookup. On resave it saves the PostScanDocument
      /// and hands it, together with its doc type, to the post-scan finishing step. No version is
      /// written.
      /// </summary>
      protected void PerformFieldLookup(PostScanDocument psd, User actingUser, DocTypeFieldExternalLookup lookup)
      {
      	Dictionary<Guid, string> fieldValuesToUpdateById;
      	Dictionary<Guid, string> docFieldsBeforeChange; // For logging
      	bool shouldResave;
        fieldValuesToUpdateById = PerformFieldLookupCoreForPostScanDocument(psd, actingUser, lookup, out docFieldsBeforeChange, out shouldResave);
      	if (shouldResave)
		    {
          psd.Save();
          // The doc type is passed in from the document's DocTypeId relation.
          FinishAndLogPostScanDocPropertiesUpdate(psd, psd.UpToDocTypeByDocTypeId);
      	}
      }
    }
  }
}
