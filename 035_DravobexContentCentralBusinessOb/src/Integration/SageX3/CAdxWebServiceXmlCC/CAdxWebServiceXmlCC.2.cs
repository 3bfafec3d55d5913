using System.CodeDom.Compiler;
using System.Web.Services;
using System.Diagnostics.CodeAnalysis;
using System.Web.Services.Description;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.CAdxWebServiceXmlCC
{
	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void deleteCompletedEventHandler(object sender, deleteCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void actionObjectCompletedEventHandler(object sender, actionObjectCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void runCompletedEventHandler(object sender, runCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void modifyCompletedEventHandler(object sender, modifyCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void deleteLinesCompletedEventHandler(object sender, deleteLinesCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void insertLinesCompletedEventHandler(object sender, insertLinesCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void saveCompletedEventHandler(object sender, saveCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void queryCompletedEventHandler(object sender, queryCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void getDescriptionCompletedEventHandler(object sender, getDescriptionCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void actionObjectKeysCompletedEventHandler(object sender, actionObjectKeysCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void getDataXmlSchemaCompletedEventHandler(object sender, getDataXmlSchemaCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.4084.0")]
	public delegate void readCompletedEventHandler(object sender, readCompletedEventArgs e);	
}
