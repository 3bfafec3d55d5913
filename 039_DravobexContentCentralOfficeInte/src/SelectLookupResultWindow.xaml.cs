/*
 * Shows lookup results as a table and returns the chosen one to an upload window. PopulateGrid
 * builds a header row of field names and one row per result. Each row's Select button carries its
 * row index. b_Click uses that index to pick the matching set of field values from the stored
 * array, hands them to uploadWindow.SetFieldValues and closes. uploadWindow must be set before a
 * Select click or a close, since both refer to it.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using System.Windows;
using System.Linq;
using System.Windows.Controls;


namespace Dravobex.ContentCentral.OfficeIntegration.Display 
{
	public partial class SelectLookupResultWindow : Window
	{
		/// <summary>
		/// Set by the caller; when it is null, Select clicks do nothing.
		/// </summary>
		public UploadWindow uploadWindow = null;
		
		/// <summary>
		/// Stays null until PopulateGrid gets a non-empty input; b_Click reads it by row index.
		/// </summary>
		CCWebService.DocumentField[][] fieldValues_current = null;
		

		
		public SelectLookupResultWindow()
		{
			// Required to initialize variables
			InitializeComponent();
		} // constructor

		
		public void PopulateGrid(DocTypeField[] docTypeFields, DocumentField[][] fieldValues)
		{
			// An empty field list or result list leaves the grid and the stored results untouched.
			if( docTypeFields.Length == 0 || fieldValues.Length == 0 )
				return;
			
			fieldValues_current = fieldValues;
			
			// The grid only grows: 3 results and 4 fields need 4 rows and 5 columns, and any extra
			// rows or columns already there are kept.
			while(gridResults.RowDefinitions.Count < 1+fieldValues.Length)
				gridResults.RowDefinitions.Add(new RowDefinition(){ Height = GridLength.Auto } );
			while(gridResults.ColumnDefinitions.Count < 1+docTypeFields.Length)
				gridResults.ColumnDefinitions.Add(new ColumnDefinition(){ Width = GridLength.Auto } );
			
			
			// The top-left cell holds an empty label above the button column.
			Label l = new Label();
			
			Grid.SetRow(l, 0);
			Grid.SetColumn(l, 0);
			gridResults.Children.Add(l);
			
			for(int i=0; i<docTypeFields.Length; i++)
			{
				l = new Label();
				l.Content = docTypeFields[i].Name;
				l.FontWeight = FontWeights.Bold;
				l.FontSize = 14;
				
				
				Grid.SetRow(l, 0);
				Grid.SetColumn(l, 1+i);
				gridResults.Children.Add(l);
			}
			
			

			for(int r=0; r<fieldValues.Length; r++)
			{
				List<DocumentField> dfsForResult = fieldValues[r].ToList();

				// Fill in first column with the "Select" button //
				Button button = new Button();
				button.Content = "Select";
				button.Padding = new Thickness(2, 2, 2, 2);
				button.Margin = new Thickness(0, 0, 4, 0);
				
				// The Tag stores the zero-based result index, not the grid row, which is one
				// higher.
				button.Tag = r;
				button.Click += new RoutedEventHandler(b_Click);
				
				
				Grid.SetRow(button, 1+r);
				Grid.SetColumn(button, 0);
				gridResults.Children.Add(button);
				
				
				
				// Fill in each column (based on current result "r") main part of table //
				for(int c=0; c<docTypeFields.Length; c++)
				{
					CCWebService.DocTypeField dtf = docTypeFields[c];
					
					// A result with no value for this field leaves its cell blank; if there are
					// duplicates, the first match is shown.
					CCWebService.DocumentField df = dfsForResult.FirstOrDefault( x => x.DocTypeFieldId == dtf.Id );
					
					Label label = new Label();
					if (df != null)
						label.Content = df.Value;

					Grid.SetRow(label, 1 + r);
					Grid.SetColumn(label, 1 + c);
					gridResults.Children.Add(label);
				} //for CC
				
			} // for results
			
		}

		
        protected void b_Click(object sender, RoutedEventArgs e)
        {

            if (fieldValues_current == null)
                return;

            int index = (int)((System.Windows.Controls.Button)sender).Tag;

            // Ignores an index past the end of the stored results.
            if (index > fieldValues_current.Length - 1)
                return;

            if (uploadWindow == null)
                return;


            uploadWindow.SetFieldValues(new List<CCWebService.DocumentField>(fieldValues_current[index]));
            Close();
            uploadWindow.Activate();
        }
		

		
		/// <summary>
		/// Holds the window within MaxWidth and MaxHeight when its size goes over them.
		/// </summary>
		private void SelectLookupResultWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if(e.NewSize.Width > MaxWidth)
				Width = MaxWidth;
			if(e.NewSize.Height > MaxHeight)
				Height = MaxHeight;
		}
		
		

		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			
			// Gives focus back to the upload window whenever this window closes, whether or not a
			// result was chosen.
			uploadWindow.Activate();
		}
		
		
		
	} // class
} // namespace
