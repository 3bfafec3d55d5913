/*
 * Base for the approval step entity. It provides the constructors, loading by primary key and
 * counting all rows through stored procedures, an AddNew that gives each new row a fresh Guid and
 * the current UTC time, and static parameter descriptors for every column. The derived
 * ApprovalProcessStep builds its routing on top of it and extends AddNew.
 */
using System;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public partial class esApprovalProcessStep : esEntity
	{
		public esApprovalProcessStep()
		{
		}

		public esApprovalProcessStep(DataRow row)
			: base(row)
		{
		}

		#region Common Load/AddNew Methods

		/// <summary>
		/// If found the IEsEntity is populated and return true. Note that this method
		/// ignores the query.es.CountAll property and always returns one record.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool LoadByPrimaryKey(System.Guid id)
		{
			// The parameter is named "Id" to match the name in Parameter_Id below.
			esParameters parms = new esParameters();
			parms.Add("Id",id);

			return LoadByPrimaryKeyStoredProcedure(parms);
		}

		#endregion

		#region Common Query CountAll Property
		[System.ComponentModel.Browsable(false)]
		public int CountAll
		{
			get
			{
	            // Counts every row through the ApprovalProcessStep_CountAll stored procedure on
	            // each read. The cast unboxes the scalar, so the procedure must return a 32-bit
	            // integer.
	            esParameters parms = new esParameters();
	            return (int)ExecuteScalar(esQueryType.StoredProcedure, "ApprovalProcessStep_CountAll", parms);
			}
		}
		#endregion
	
		#region Common Query AddNew Method
		/// <summary>
		/// Assigns a client-side Guid key and the current UTC time to every new row. The derived
		/// AddNew then sets Direction, and Assign and ApproveToMemberCore overwrite CreatedUtc with
		/// their shared timestamp.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			
			this.Id = Guid.NewGuid();
			this.CreatedUtc = DateTime.UtcNow;
		}
		#endregion

#region Parameters

		/// <summary>
		/// Each descriptor getter builds a new object, so a caller changing one does not affect
		/// later reads. The name, the at-prefixed parameter name and the DbType follow the column.
		/// </summary>
		public static DatabaseParameter Parameter_Id
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "Id";
				parm.ParameterName =  "@Id";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_ApprovalProcessId
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "ApprovalProcessId";
				parm.ParameterName =  "@ApprovalProcessId";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_DocumentId
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "DocumentId";
				parm.ParameterName =  "@DocumentId";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_CreatedUtc
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "CreatedUtc";
				parm.ParameterName =  "@CreatedUtc";
				parm.NativeType = System.Data.DbType.DateTime;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_UserId
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "UserId";
				parm.ParameterName =  "@UserId";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_AssigningUserId
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "AssigningUserId";
				parm.ParameterName =  "@AssigningUserId";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_AssigningUserName
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "AssigningUserName";
				parm.ParameterName =  "@AssigningUserName";
				parm.NativeType = System.Data.DbType.String;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_ActingUserName
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "ActingUserName";
				parm.ParameterName =  "@ActingUserName";
				parm.NativeType = System.Data.DbType.String;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_Priority
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "Priority";
				parm.ParameterName =  "@Priority";
				parm.NativeType = System.Data.DbType.Int32;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_ApprovalProcessMemberId
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "ApprovalProcessMemberId";
				parm.ParameterName =  "@ApprovalProcessMemberId";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_PacketTemplateId
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "PacketTemplateId";
				parm.ParameterName =  "@PacketTemplateId";
				parm.NativeType = System.Data.DbType.Guid;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_PacketTemplateKeyFieldValue
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "PacketTemplateKeyFieldValue";
				parm.ParameterName =  "@PacketTemplateKeyFieldValue";
				parm.NativeType = System.Data.DbType.String;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_Note
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "Note";
				parm.ParameterName =  "@Note";
				parm.NativeType = System.Data.DbType.String;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}

		public static DatabaseParameter Parameter_CurrentNote
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "CurrentNote";
				parm.ParameterName =  "@CurrentNote";
				parm.NativeType = System.Data.DbType.String;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		
		public static DatabaseParameter Parameter_Direction
		{
			get 
			{
				DatabaseParameter parm = new DatabaseParameter();
				parm.Name = "Direction";
				parm.ParameterName =  "@Direction";
				parm.NativeType = System.Data.DbType.String;
				parm.Direction = DatabaseParameterDirection.Input;
				
				return parm;
			}
		}
		#endregion
	}
}
