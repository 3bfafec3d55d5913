namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction
	{
		public abstract partial class ActionType
		{
			/// <summary>
			/// Where a ContentExport action sends content; stored by name in
			/// IdContentExport_Destination.
			/// </summary>
			public enum ContentExportDestination
			{
				NucleusOne
			}
		}
	}
}
