/*
 * Shows an error to the user: setting Error joins the exception's message with each nested inner
 * exception's message into one text block, and the OK button closes the window.
 */
using System;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using System.Text;
using System.Windows;
using System.Linq;

namespace Dravobex.ContentCentral.OfficeIntegration.Display 
{
	public partial class ErrorWindow : Window
	{
		public ErrorWindow()
		{
			// Required to initialize variables
			InitializeComponent();
		} // constructor
		
		
		
		
		
		public delegate void ErrorPanelCompleteHandler(EventArgs args);
		
		/// <summary>
		/// Write-only. A null value throws on the first Message read, so callers must pass an
		/// exception.
		/// </summary>
		public Exception Error
		{
			set
			{
				StringBuilder sb = new StringBuilder();
				sb.Append( value.Message );
				
				Exception innerException = value.InnerException;
				// Walks the whole InnerException chain, outermost first, so an error wrapped twice
				// gives three messages split by dashed lines.
				while( innerException != null )
				{
					sb.Append("\n---------------------------------" + innerException.Message);
					innerException = innerException.InnerException;
				}
					
				
				txtErrorMessage.Text = sb.ToString();
			}
		}
		
		
		
		
		/// <summary>
		/// Closing is the window's only response to OK.
		/// </summary>
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	} // class
} // namespace
