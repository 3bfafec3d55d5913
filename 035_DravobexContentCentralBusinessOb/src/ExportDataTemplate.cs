/*
 * Exposes the integer TemplateType column as ExportDataTemplateTemplateType, casting both ways.
 */
namespace Dravobex.ContentCentral.BusinessObjects;

public partial class ExportDataTemplate
{
	#region Templates
	public ExportDataTemplateTemplateType TemplateTypeEnum
	{
		get { return (ExportDataTemplateTemplateType)TemplateType!; }
		set { TemplateType = (int)value; }
	}
	#endregion
}
