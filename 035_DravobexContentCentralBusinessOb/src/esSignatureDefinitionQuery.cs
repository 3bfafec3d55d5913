/*
 * Abstract EntitySpaces dynamic query over SignatureDefinition that takes its metadata from the
 * shared SignatureDefinitionMetadata instance. It exposes each column as a typed esQueryItem for
 * building Where conditions such as query.Id == id.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureDefinitionQuery : esDynamicQuery
	{
	    override protected IMetadata Meta
	    {
		    get { return SignatureDefinitionMetadata.Meta(); }
	    }	
							
	    /// <summary>
	    /// Each access returns a new item bound to this query, so items can be used directly in
	    /// expressions without caching.
	    /// </summary>
	    public esQueryItem Id
	    {
		    get { return new esQueryItem(this, SignatureDefinitionMetadata.ColumnNames.Id, esSystemType.Guid); }
	    }
				
	    public esQueryItem DocTypeId
	    {
		    get { return new esQueryItem(this, SignatureDefinitionMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
	    }
				
	    public esQueryItem Name
	    {
		    get { return new esQueryItem(this, SignatureDefinitionMetadata.ColumnNames.Name, esSystemType.String); }
	    }

	}



}
