using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Xml.Serialization;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'FolderPropertiesSession' table
	/// </summary>

	[Serializable]
	public class FolderPropertiesSession : esFolderPropertiesSession
	{
	
		



        #region Folder Properties Session Functionality

        /// <summary>
        /// Prepares a new record and sets the default values
        /// of the object's properties.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
			// The key is created on the client, so Id is known before Save and can be handed out
			// as a session reference at once.
			this.Id = Guid.NewGuid();
            // An empty string keeps the encrypted settings non-null until the caller stores real
            // content.
            this.FolderInfoEncrypted = "";
            // The timestamp is in UTC so it compares directly with the UTC cutoff in
            // DeleteOlderThan.
            this.CreatedUtc = DateTime.UtcNow;
        }

        #endregion
		#region Protected Members

		//We don't require much in the way of hierarchicals but we'll at least 
		//provide support for root entities with one level of hierarchicals.
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
            // No child collections are exposed. Sessions stand alone.
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
		
			return props;
		}
		
		#endregion
		
		#region Pre/Post Save Support Methods
	
		protected override void ApplyPreSaveKeys()
		{
		}

		#endregion

		#region Pre/Post Save Support Methods

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion	


	
		



		/// <summary>
		/// Initializes a new instance of the <see cref="FolderPropertiesSession"/> class.
		/// </summary>
		public FolderPropertiesSession()
		{
		}	
	
		/// <summary>
		/// Initializes a new instance of the <see cref="FolderPropertiesSession"/> class.
		/// </summary>
		/// <param name="row">The data row.</param>
		public FolderPropertiesSession(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Gets the MetaData for the object.
		/// </summary>
		/// <value>The meta data.</value>
		protected override IMetadata Meta
		{
			get
			{
				return FolderPropertiesSessionMetadata.Meta();
			}
		}

		/// <summary>
		/// Gets the DynamicQuery object for this instance.
		/// </summary>
		protected override esFolderPropertiesSessionQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new FolderPropertiesSessionQuery();
				base.InitQuery(this.query);
			}
			return this.query as esFolderPropertiesSessionQuery;
		}

		#region Query Logic

		/// <summary>
		/// Gets a <see cref="FolderPropertiesSessionQuery"/> that can be used to dynamically query the FolderPropertiesSession repeatedly.
		/// </summary>
		/// <value>The query.</value>
		/// <seealso cref="FolderPropertiesSessionQuery"/>		
		[Browsable(false)]
		public FolderPropertiesSessionQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new FolderPropertiesSessionQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}	

        /// <summary>
        /// Loads a record based on the query.
        /// </summary>
        /// <param name="query">The Query.</param>		
		/// <seealso cref="FolderPropertiesSessionQuery"/>		
		/// <returns>
        /// Returns <c>true</c> if the FolderPropertiesSession is successfully found in the database; otherwise, <c>false</c>
        /// <para>If you attempt to load a non-existent record then this Entity's RowState will be set to <c>AddNew</c>., The default values are supplied for all columns.</para>
		/// </returns>
		public bool Load(FolderPropertiesSessionQuery query)
		{
            this.query = query;	
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion	
		
		private FolderPropertiesSessionQuery query;
	}
}
