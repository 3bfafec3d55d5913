namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
	using System;
	using System.Windows.Controls;
	using System.Collections.Generic;
	using Infragistics.Windows.Editors;
	using Infragistics.Controls.Editors;
	using System.ComponentModel;
	using System.Windows.Input;
	using Infragistics.Windows.Controls;

	/// <summary>
	/// A class to monitor form inputs for required field validation.
	/// </summary>
	internal class RequiredFieldsMonitor : INotifyPropertyChanged
	{
		public RequiredFieldsMonitor()
		{
			this.monitorList = new List<Control>();
			this.dependencyList = new Dictionary<Control, Control>();
			this.dependencyValueList = new Dictionary<Control, string>();
			// The lists must exist before Active is set, because its setter runs CheckValidity,
			// which walks monitorList.
			this.Active = true;
		}

		/// <summary>
		/// Gets or sets the flag indicating if field requirement monitor logic is currently active.
		/// </summary>
		public bool Active
		{
			get
			{
				return this.active;
			}

			set
			{
				this.active = value;
				this.NotifyPropertyChanged("Active");
				// Recheck right away so AllValid matches the new state without waiting for an
				// input change.
				this.CheckValidity();
			}
		}

		#region Resets

		/// <summary>
		/// Resets the monitor.
		/// </summary>
		public void Reset()
		{
			// Event handlers stay attached after the lists are cleared. Later events recheck an
			// empty list and report valid.
			this.AllValid = true;
			this.monitorList.Clear();
			this.dependencyList.Clear();
			this.dependencyValueList.Clear();
		}

		#endregion


		/// <summary>
		/// Registers a field for requirement monitoring. Can optionally register the requirement to depend on 
		/// another field's value.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="dependsOn">Optional, a Control that the requirement of this item depends on.</param>
		/// <param name="dependsOnValue">Optional, a value the control must have to make this input required for submit.</param>
		public void RegisterForRequirementCheck(Control item, Control dependsOn = null, string dependsOnValue = null)
		{
			this.monitorList.Add(item);
			this.AddEventHandlersForControl(item);

			if (dependsOn != null)
			{
				// Each registration subscribes again, so a dependency shared by several fields
				// triggers one recheck per subscription.
				this.AddEventHandlersForControl(dependsOn);
				// Dictionary.Add throws if the same item is registered with a dependency twice.
				// monitorList accepts duplicates, which only repeat the same AND.
				this.dependencyList.Add(item, dependsOn);

				// A null or empty value means the dependency only has to be non-blank.
				if (!String.IsNullOrEmpty(dependsOnValue))
				{
					this.dependencyValueList.Add(item, dependsOnValue);
				}
			}

			// Recheck now so the newly registered field affects AllValid immediately.
			this.CheckValidity();
		}

		private void AddEventHandlersForControl(Control item)
		{
			// Matching is on the exact type, so a subclass of these controls falls through to the
			// KeyUp branch.
			if (item.GetType() == typeof(TextBox))
			{
				((TextBox)item).TextChanged += new TextChangedEventHandler(this.RequiredFieldsMonitor_RequirementCheck_TextChanged);
			}
			else if (item.GetType() == typeof(Infragistics.Controls.Editors.XamComboEditor))
			{
				((Infragistics.Controls.Editors.XamComboEditor)item).SelectionChanged += new EventHandler<Infragistics.Controls.Editors.SelectionChangedEventArgs>(this.RequiredFieldsMonitor_RequirementCheck_IfgSelectionChanged);
			}
			else if (item.GetType() == typeof(ComboBox))
			{
				((ComboBox)item).SelectionChanged += new SelectionChangedEventHandler(this.RequiredFieldsMonitor_RequirementCheck_SelectionChanged);
				((ComboBox)item).KeyUp += new KeyEventHandler(this.RequiredFieldsMonitor_RequirementCheck_KeyUp);
			}
			else if (item.GetType() == typeof(XamDateTimeEditor))
			{
				((XamDateTimeEditor)item).ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(RequiredFieldsMonitor_RequirementCheck_ValueChanged);
			}
			else if (item.GetType() == typeof(XamNumericEditor))
			{
				((XamNumericEditor)item).ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(RequiredFieldsMonitor_RequirementCheck_ValueChanged);
			}
			else if (item.GetType() == typeof(XamMaskedEditor))
			{
				((XamMaskedEditor)item).ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(RequiredFieldsMonitor_RequirementCheck_ValueChanged);
			}
			else
			{
				// Any other control type is only rechecked on key release.
				item.KeyUp += new KeyEventHandler(this.RequiredFieldsMonitor_RequirementCheck_KeyUp);
			}
		}

		private void RequiredFieldsMonitor_RequirementCheck_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.CheckValidity();
		}

		private void RequiredFieldsMonitor_RequirementCheck_KeyUp(object sender, KeyEventArgs e)
		{
			this.CheckValidity();
		}

		private void RequiredFieldsMonitor_RequirementCheck_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
		{
			this.CheckValidity();
		}

		private void RequiredFieldsMonitor_RequirementCheck_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			this.CheckValidity();
		}

		private void RequiredFieldsMonitor_RequirementCheck_IfgSelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
		{
			this.CheckValidity();
		}

		private void RequiredFieldsMonitor_RequirementCheck_TextChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<string> e)
		{
			this.CheckValidity();
		}

		/// <summary>
		/// Iterates through the monitor list and checks validity. 
		/// Sets AllValid if all fields are valid.
		/// </summary>
		private void CheckValidity()
		{
			// While inactive, nothing is checked and the form always reports valid, so submission
			// is never blocked.
			if (!this.Active)
			{
				this.AllValid = true;
				return;
			}

			// With no monitored fields, or none currently required, the result stays true.
			bool tempAllValid = true;

			foreach (Control item in monitorList)
			{
				if (dependencyList.ContainsKey(item))
				{
					// This field is dependent on another field...
					string dependentFieldValue = UploadWindow.GetValueAsString(dependencyList[item]);

					if (this.dependencyValueList.ContainsKey(item))
					{
						// There is a specific value that this dependency must have (e.g. "WorkType must be a Work, not a Matter".
						string requiredValue = this.dependencyValueList[item];

						// The comparison ignores case, so "work" satisfies a required value of
						// "Work".
						if (dependentFieldValue.ToLowerInvariant() != requiredValue.ToLowerInvariant())
						{
							// This field's dependency is not met, skip further checks 
							// on this field because it is not required right now.
							continue;
						}
					}
					else
					{
						// There is not a specific value that the dependency must have, only that it has 
						// a non-blank value.
						if (String.IsNullOrEmpty(dependentFieldValue))
						{
							// This field's dependency is not met, skip further checks 
							// on this field because it is not required right now.
							continue;
						}
					}
				}

				// WHAT KIND OF CONTROL IS THIS? HOW SHOULD WE CHECK REQUIREMENT?
				if (item.GetType() == typeof(Infragistics.Controls.Editors.XamComboEditor))
				{
					tempAllValid &= !String.IsNullOrEmpty(UploadWindow.GetValueAsString(item));
				}
				else if (item.GetType() == typeof(XamMaskedEditor))
				{
					tempAllValid &= (((XamMaskedEditor)item).Text != "" && ((XamMaskedEditor)item).IsValueValid);
				}
				else if (item.GetType() == typeof(ComboBox))
				{
					// A selected value counts as filled without touching the result; typed text is
					// only checked when nothing is selected.
					if (((ComboBox)item).SelectedValue == null)
					{
						tempAllValid &= (((ComboBox)item).Text != "");
					}
				}
				else if (item.GetType() == typeof(TextBox))
				{
					tempAllValid &= (((TextBox)item).Text != "");
				}
				else if (item.GetType() == typeof(XamNumericEditor))
				{
					tempAllValid &= (((XamNumericEditor)item).Text != "" && ((XamNumericEditor)item).IsValueValid);
				}
				else if (item.GetType() == typeof(XamDateTimeEditor))
				{
					tempAllValid &= (((XamDateTimeEditor)item).Text != "" && ((XamDateTimeEditor)item).IsValueValid);
				}
			}

			// Save that result, firing off change notification.
			this.AllValid = tempAllValid;
		}

		/////////////////
		// FIELD STATE //
		/////////////////

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether all currently required fields are filled in and valid.
		/// </summary>
		public bool AllValid
		{
			get
			{
				return this.allValid;
			}

			private set
			{
				this.allValid = value;
				// The notification fires on every set, even when the value does not change.
				this.NotifyPropertyChanged("AllValid");
			}
		}

		#endregion

		#region INotifyPropertyChange

		private void NotifyPropertyChanged(String propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		private bool allValid;
		private bool active;
		private List<Control> monitorList;
		private Dictionary<Control, Control> dependencyList;
		private Dictionary<Control, String> dependencyValueList;
	}
}
