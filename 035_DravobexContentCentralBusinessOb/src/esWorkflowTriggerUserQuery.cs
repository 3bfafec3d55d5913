using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract typed query over the WorkflowTriggerUser columns. Metadata comes from WorkflowTriggerUserMetadata, and the
	/// column names and types below have to match it.
	/// </summary>
	[Serializable]
	public abstract class esWorkflowTriggerUserQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return WorkflowTriggerUserMetadata.Meta(); }
		}
		
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem WorkflowTriggerId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "WorkflowTriggerId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem UserId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "UserId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		protected esWorkflowTriggerUserQuery()
		{
		}
	}
}
