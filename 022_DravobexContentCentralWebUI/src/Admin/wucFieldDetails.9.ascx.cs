using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Infragistics.WebUI.WebDataInput;
using Newtonsoft.Json;


namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetails : System.Web.UI.UserControl
	{
		#region Private Variables

		List<DataViewItem> _dependentFields = new List<DataViewItem>();
		DataTable dtTextFormat = new DataTable();
		DataTable dtDateFormat = new DataTable();
		DocPropsSettings docPropsSettings = new DocPropsSettings();
		
		#endregion

		#region Selective Field Choices Handlers

		/// <summary>
		/// Clears the selective field choices and loads fresh data from the database
		/// </summary>
		private void LoadSelectiveFieldChoicesFromDatabase()
		{
			// clear our dictionary
			_selectiveFieldChoices.Clear();

			// load new data from database
			DocTypeFieldSelectiveFieldChoicesCollection coll = this.EditField.DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId;
			// Each row becomes one entry keyed first by ParentTriggerValue and then by
			// TriggerValue; a later row with the same pair overwrites the earlier one.
			foreach (DocTypeFieldSelectiveFieldChoices c in coll)
			{
				DocTypeField.SelectiveFieldChoices info = new DocTypeField.SelectiveFieldChoices();

				// An empty or null FieldChoices string leaves the choice list at whatever
				// SelectiveFieldChoices sets by default; the comparison in SaveCurrentFieldChoices
				// reads its Count, so that default must be a list.
				if (!String.IsNullOrEmpty(c.FieldChoices))
				{
					info.FieldChoices = EditField.GetFieldChoicesAsList(c.FieldChoices);
				}
				// External source and integration details are copied only when their ids are set,
				// so the table and column are ignored for rows without a source.
				if (c.ExternalDataSource.HasValue)
				{
					info.ExternalDataSource = c.ExternalDataSource;
					info.ExternalDataTable = c.ExternalDataTable;
					info.ExternalDataColumn = c.ExternalDataColumn;
				}
				if (c.IntegrationApplicationId.HasValue)
				{
					info.IntegrationApplicationId = c.IntegrationApplicationId;
					info.IntegrationFilterParameters = c.IntegrationFilterParameters;
				}

				// add to selective dictionary
				if (!_selectiveFieldChoices.ContainsKey(c.ParentTriggerValue))
				{
					_selectiveFieldChoices[c.ParentTriggerValue] = new Dictionary<string, DocTypeField.SelectiveFieldChoices>();
				}
				_selectiveFieldChoices[c.ParentTriggerValue][c.TriggerValue] = info;
			}

			// save to session
			Session[session_selectiveFieldChoices] = this._selectiveFieldChoices;
		}

		/// <summary>
		/// Compares the control's choices for one parent/trigger pair with the cached ones, records
		/// the pair as modified if they differ, then updates or removes the cached entry. Both the
		/// dictionary and the modified-key set are written back to session.
		/// </summary>
		private void SaveCurrentFieldChoices(string parentTriggerValue, string triggerValue)
		{
			// attempt to read the field choices from the management control
			DocTypeField.SelectiveFieldChoices fieldChoices = GetSelectiveFieldChoicesFromControl(parentTriggerValue, triggerValue);
			// if the value hasn't been assigned for the management control, we're done here
			if (fieldChoices == null) return;

			// get the field choice list
			List<string> list = fieldChoices.FieldChoices;

			// initialize the value of "changed" to false
			bool changed = false;

			// check to see if the values are the same
			if (_selectiveFieldChoices.ContainsKey(parentTriggerValue) && _selectiveFieldChoices[parentTriggerValue].ContainsKey(triggerValue))
			{
				// detect a change in data
				DocTypeField.SelectiveFieldChoices oldInfo = _selectiveFieldChoices[parentTriggerValue][triggerValue];

				// Integration-backed choices are compared only on the application id and the
				// parsed filter's ResourceType and ResourceField; the choice list and external
				// source are not checked on this path.
				if (fieldChoices.IntegrationApplicationId.HasValue)
				{
					if (oldInfo.IntegrationApplicationId != fieldChoices.IntegrationApplicationId)
					{
						changed = true;
					}
					else if (!String.IsNullOrEmpty(fieldChoices.IntegrationFilterParameters) && !String.IsNullOrEmpty(oldInfo.IntegrationFilterParameters))
					{
						// Filter parameters that cannot be parsed as JSON count as a change rather
						// than failing the save.
						try
						{
							DocTypeField.IntegrationFilterParametersData newIntegrationConfigData = JsonConvert.DeserializeObject<DocTypeField.IntegrationFilterParametersData>(fieldChoices.IntegrationFilterParameters);
							DocTypeField.IntegrationFilterParametersData oldIntegrationConfigData = JsonConvert.DeserializeObject<DocTypeField.IntegrationFilterParametersData>(oldInfo.IntegrationFilterParameters);

							if (newIntegrationConfigData?.ResourceType != oldIntegrationConfigData?.ResourceType ||
								newIntegrationConfigData?.ResourceField != oldIntegrationConfigData?.ResourceField)
							{
								changed = true;
							}
						}
						catch
						{
							changed = true;
						}
					}
					else
					{
						// When either side has no filter parameters, the entry is treated as
						// changed even if both are empty.
						changed = true;
					}
				}
				else
				{
					// test if the fields or the external data source have changed
					bool fieldsChanged = false;
					// List order matters: the same choices in a different order count as a change.
					if (list.Count != oldInfo.FieldChoices.Count)
					{
						fieldsChanged = true;
					}
					else
					{
						for (int i = 0; i < list.Count; i++)
						{
							if (list[i] != oldInfo.FieldChoices[i])
							{
								fieldsChanged = true;
								break;
							}
						}
					}
					if (fieldsChanged || fieldChoices.ExternalDataSource != oldInfo.ExternalDataSource || fieldChoices.ExternalDataTable != oldInfo.ExternalDataTable || fieldChoices.ExternalDataColumn != oldInfo.ExternalDataColumn)
					{
						changed = true;
					}
				}
			}
			else
			{
				// A pair with no cached entry is always treated as changed.
				changed = true;
			}

			// add to hash if changed
			if (changed)
			{
				// For example, parent "A" and trigger "B" give the key "A|B". A value that itself
				// contains "|" can make two different pairs produce the same key.
				string key = parentTriggerValue + "|" + triggerValue;
				_modifiedSelectiveFieldChoiceKeys.Add(key);

				// save changed hash to session
				Session[session_modifiedSelectiveFieldChoiceKeys] = this._modifiedSelectiveFieldChoiceKeys;
			}

			// we don't use a choice list when there's an ExternalDataSource or IntegrationApplicationId, so a choice list isn't really an indicator of how to save data
			if (_selectiveFieldChoices.ContainsKey(parentTriggerValue))
			{
				// Under an existing parent, any external source or integration id keeps the entry,
				// even when the table, column or filter is empty.
				if (list.Count > 0 || fieldChoices.ExternalDataSource.HasValue || fieldChoices.IntegrationApplicationId.HasValue)
				{
					// always add / replace
					if (_selectiveFieldChoices[parentTriggerValue].ContainsKey(triggerValue))
					{
						_selectiveFieldChoices[parentTriggerValue][triggerValue] = fieldChoices;
					}
					else
					{
						_selectiveFieldChoices[parentTriggerValue].Add(triggerValue, fieldChoices);
					}
				}
				else
				{
					// always remove
					if (_selectiveFieldChoices[parentTriggerValue].ContainsKey(triggerValue))
					{
						// An entry with no choices and no source is dropped, but the parent
						// dictionary stays even when it becomes empty.
						_selectiveFieldChoices[parentTriggerValue].Remove(triggerValue);
					}
				}
			}
			else
			{
				// add a new parent and then a new child to our parent dictionary if there were field choices added
				if (list.Count > 0 || (fieldChoices.ExternalDataSource.HasValue && !String.IsNullOrEmpty(fieldChoices.ExternalDataTable) && !String.IsNullOrEmpty(fieldChoices.ExternalDataColumn)) || (fieldChoices.IntegrationApplicationId.HasValue && !String.IsNullOrEmpty(fieldChoices.IntegrationFilterParameters)))
				{
					Dictionary<string, DocTypeField.SelectiveFieldChoices> dict = new Dictionary<string, DocTypeField.SelectiveFieldChoices>();
					dict.Add(triggerValue, fieldChoices);
					_selectiveFieldChoices.Add(parentTriggerValue, dict);
				}
			}

			// save session changes
			this.Session.Add(session_selectiveFieldChoices, this._selectiveFieldChoices);
		}

		#endregion

		#region Data View Temp Class

		private class DataViewItem
		{
			public Guid DocTypeFieldId { get; set; }
			public string CatalogName { get; set; }
			public string DocTypeName { get; set; }
			public string FieldName { get; set; }
		}

		private class FieldByCatalogDocTypeFieldNameComparer : IComparer<DataViewItem>
		{
			#region IComparer<DataViewItem> Members

			public int Compare(DataViewItem x, DataViewItem y)
			{
				// The three names are joined without a separator, so the boundaries between them
				// do not affect the order. For example, "AB"+"C" sorts the same as "A"+"BC".
				string xString = x.CatalogName + x.DocTypeName + x.FieldName;
				string yString = y.CatalogName + y.DocTypeName + y.FieldName;

				return xString.CompareTo(yString);
			}

			#endregion
		}

		#endregion

		#region Event Handlers

		#region Requested Field Data

		/// <summary>
		/// Serializable so that rows can be held in view state or session.
		/// </summary>
		[Serializable]
		public class ChoiceListFilterRowVS
		{
			public Guid Id;
			public string Boolean;
			public string ExternalColumn;
			public string Operator;
			public string Type;
			public Guid? SourceFieldId;
			public string StaticValue;
			public bool IgnoreEmptyFields;
			public int Group;
			public int? NewGroup;
			public int ItemOrder;
		}

		#endregion


		#endregion
	}
}
