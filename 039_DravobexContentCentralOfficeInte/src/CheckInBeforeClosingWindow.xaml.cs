/*
 * Code-behind for a WPF confirmation window with Yes and No buttons; the constructor only builds
 * the layout declared in XAML.
 */
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using System.Windows;

namespace Dravobex.ContentCentral.OfficeIntegration.Display 
{
	public partial class CheckInBeforeClosingWindow : Window
	{
		/// <summary>
		/// InitializeComponent must run before any named control is touched.
		/// </summary>
		public CheckInBeforeClosingWindow()
		{
			// Required to initialize variables
			InitializeComponent();
		} // constructor

		private void btnYes_Click(object sender, RoutedEventArgs e){ }
		private void btnNo_Click(object sender, RoutedEventArgs e){ }
	} // class
} // namespace
