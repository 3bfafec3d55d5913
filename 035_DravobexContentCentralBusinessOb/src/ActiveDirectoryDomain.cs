/*
 * Represents one Active Directory domain record: its FQDN, an enabled flag and a service account
 * username and password. The password column always holds ciphertext; the FqdnPassword override
 * encrypts on write and decrypts on read. Saving a domain also reloads and resaves that domain's
 * users in the same transaction. GetRootEntry and GetGuidBoundEntry build LDAP paths from Fqdn and
 * open DirectoryEntry objects, optionally with the stored credentials. A lazily loaded user
 * collection is saved after the domain, and ApplyPostSaveKeys writes the domain Id into newly
 * added users.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.NetExt.Security.Cryptography;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable()]
    public class ActiveDirectoryDomain : esActiveDirectoryDomain
    {
		/// <summary>
		/// Both constants are passed to QuickEncrypt and QuickDecrypt in FqdnPassword, so a stored
		/// password can only be read back with the same pair.
		/// </summary>
		private const string passPhrase = "PLACEHOLDER_PASS_PHRASE";
		private const string initVector = "PLACEHOLDER_IV16";

        public override void AddNew()
        {
            base.AddNew();

			// New rows start disabled with empty strings instead of nulls. Assigning "" to
			// FqdnPassword goes through the override, so the stored value is the encrypted form of
			// an empty string.
			this.Enabled = false;
            this.Fqdn = "";
            this.FqdnPassword = "";
            this.FqdnUsername = "";
        }

		/// <summary>
		/// Adds an exact Fqdn match to the shared Query and returns true when a row loads. Any
		/// Select already placed on that query, such as the one in GetId, still applies.
		/// </summary>
		public bool LoadCustom(string domain)
		{
			ActiveDirectoryDomainQuery qry = this.Query;
			qry.Where(qry.Fqdn.Equal(domain));
			return qry.Load();
		}

        public override void Save()
        {
            // The base save and the user resave commit together. If anything throws before
            // ts.Complete, the scope is disposed without completing.
            using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
            {
                base.Save();

                // The user refresh is skipped when the row state is Deleted.
                if (es.RowState != System.Data.DataRowState.Deleted)
                {
                    // update the Active Status
                    UserCollection users = new UserCollection();
                    users.LoadCustomByActiveDirectoryDomainId(this.Id.Value);

                    if (users.Count > 0)
                        users.Save();
                }

                ts.Complete();
            }
        }

        // property wrappers used for encryption and decryption
        #region property wrappers
        public override string FqdnPassword
        {
            get
            {
                // Every read decrypts base.FqdnPassword, and every write in the setter encrypts
                // before storing.
                return RijndaelEnhancedFips.QuickDecrypt(base.FqdnPassword, passPhrase, initVector);
            }
            set
            {
                base.FqdnPassword = RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector);
            }
        }
        #endregion property wrappers

        public System.DirectoryServices.DirectoryEntry GetRootEntry(bool useStoredCredentials)
        {
            // Stored credentials are used only when the caller asks for them and a username is
            // present. Otherwise null user and password are passed, and DirectoryEntry then binds
            // with the current security context.
            if (useStoredCredentials && !string.IsNullOrEmpty(FqdnUsername))
                return GetRootEntry(FqdnUsername, FqdnPassword);
            else
                return GetRootEntry(null, null);
        }
        public System.DirectoryServices.DirectoryEntry GetRootEntry(string user, string pass)
        {
	        String adPath = "";

	        // With an empty Fqdn the entry is created with an empty path.
	        if (Fqdn.Length < 1)
		        return new System.DirectoryServices.DirectoryEntry(adPath, user, pass, System.DirectoryServices.AuthenticationTypes.Secure);
        	
	        // this generates "DC=domain,DC=name"
	        adPath = "LDAP://" + Fqdn.Trim() + "/";
	        string[] domain = Fqdn.Split(new char[1] {'.'}, StringSplitOptions.RemoveEmptyEntries);
	        foreach (string dc in domain)
		        adPath += "DC=" + dc + ",";
	        adPath = adPath.TrimEnd(new char[1] {','});
            return new System.DirectoryServices.DirectoryEntry(adPath, user, pass, System.DirectoryServices.AuthenticationTypes.Secure);
        }

        public System.DirectoryServices.DirectoryEntry GetGuidBoundEntry(bool useStoredCredentials, Guid guid)
        {
            if (useStoredCredentials && !string.IsNullOrEmpty(FqdnUsername))
                return GetGuidBoundEntry(FqdnUsername, FqdnPassword, guid);
            else
                return GetGuidBoundEntry(null, null, guid);
        }
		public System.DirectoryServices.DirectoryEntry GetGuidBoundEntry(string user, string pass, Guid guid)
		{
			String adPath = "";

			if (this.Fqdn.Length > 0)
				adPath = this.Fqdn.Trim() + "/";

			// this generates "<GUID=00000000-0000-0000-0000-000000000000>"
			adPath = "LDAP://" + adPath + "<GUID=" + guid.ToString("D") + ">";
			return new System.DirectoryServices.DirectoryEntry(adPath, user, pass, System.DirectoryServices.AuthenticationTypes.Secure);
		}

		/// <summary>
		/// Returns null for a null or empty name, or when no row matches.
		/// </summary>
		public static Guid? GetId(string domain)
		{
			Guid? domainId = null;

			if (!String.IsNullOrEmpty(domain))
			{
                ActiveDirectoryDomain domainObj = new ActiveDirectoryDomain();
                ActiveDirectoryDomainQuery query = domainObj.Query;
                // LoadCustom reuses this same query object, so only the Id column is fetched.
                query.Select(query.Id);

				if (domainObj.LoadCustom(domain))
					domainId = domainObj.Id;
			}

			return domainId;
		}
        /// <summary>
        /// Returns an empty string when no row has this primary key.
        /// </summary>
        public static string GetName(Guid domainId)
        {
            string domainName = System.String.Empty;

			ActiveDirectoryDomain domainObj = new ActiveDirectoryDomain();
			ActiveDirectoryDomainQuery query = domainObj.Query;
			query.Select(query.Fqdn);

			if (domainObj.LoadByPrimaryKey(domainId))
				domainName = domainObj.Fqdn;

            return domainName;
        }

        #region UserCollectionByActiveDirectoryDomainId - Zero To Many
        
        private UserCollection _UserCollectionByActiveDirectoryDomainId;

		[System.Xml.Serialization.XmlIgnore]
		public UserCollection UserCollectionByActiveDirectoryDomainId
		{
			get
			{
				// The collection is created on first access and registered with SetPostSave, so it
				// is saved after this entity. When Id is null it stays empty and is never queried.
				if(_UserCollectionByActiveDirectoryDomainId == null)
				{
					_UserCollectionByActiveDirectoryDomainId = new UserCollection();
					_UserCollectionByActiveDirectoryDomainId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("UserCollectionByActiveDirectoryDomainId", _UserCollectionByActiveDirectoryDomainId);

					if (this.Id != null)
					{
						_UserCollectionByActiveDirectoryDomainId.Query.Where(_UserCollectionByActiveDirectoryDomainId.Query.ActiveDirectoryDomainId == this.Id);
						_UserCollectionByActiveDirectoryDomainId.Query.Load();

						// Auto-hookup Foreign Keys
						_UserCollectionByActiveDirectoryDomainId.fks.Add("ActiveDirectoryDomainId", this.Id);
					}
				}

				return _UserCollectionByActiveDirectoryDomainId;
			}
			
			set
			{
				// The only accepted value is null, which discards the cached collection so the
				// next read reloads it. Any other value throws.
				if(value != null) throw new Exception("'value' Must be null");
				
				if (_UserCollectionByActiveDirectoryDomainId != null)
				{
					this.RemovePostSave("UserCollectionByActiveDirectoryDomainId");
					_UserCollectionByActiveDirectoryDomainId = null;
					
					this.OnPropertyChanged("UserCollectionByActiveDirectoryDomainId");
				}
			}
		}
		#endregion

		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();

			// Exposes the user collection as the entity's single hierarchical property for data
			// binding.
			props.Add(new esPropertyDescriptor(this, "UserCollectionByActiveDirectoryDomainId", typeof(UserCollection), new User()));					

			return props;
		}


		/// <summary>
		/// This method only works if only ONE property is marked as IsForeignKey
		/// and that key only back references ONE other entity.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
		}
		
		/// <summary>
		/// This method only works if only ONE property is marked as IsForeignKey in the
		/// each collection (if it exists) and if the collection backs reference by ONE property.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Only users in the cached collection that are newly added receive this domain's Id.
			// Existing users keep their current ActiveDirectoryDomainId.
			if(_UserCollectionByActiveDirectoryDomainId != null)
			{
				foreach(User obj in _UserCollectionByActiveDirectoryDomainId)
				{
					if(obj.es.IsAdded)
					{
						obj.ActiveDirectoryDomainId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Used internally
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public ActiveDirectoryDomain()
		{
		}

		public ActiveDirectoryDomain(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
        {
            get
            {
                return ActiveDirectoryDomainMetadata.Meta();
            }
        }
        protected override esActiveDirectoryDomainQuery GetDynamicQuery()
        {
            // Shares the query field with the Query property. Filters added through Query are
            // therefore the ones the base class executes.
            if (this.query == null)
            {
                this.query = new ActiveDirectoryDomainQuery();
                InitQuery(this.query);
            }

            return this.query;
        }

        #region Dynamic Query stuff

        private ActiveDirectoryDomainQuery query;

        [System.ComponentModel.Browsable(false)]
        public ActiveDirectoryDomainQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ActiveDirectoryDomainQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }
        public void QueryReset()
        {
            // Clearing the field makes the next access build a fresh query with no earlier Where
            // or Select.
            this.query = null;
        }
        public bool Load(ActiveDirectoryDomainQuery query)
        {
            // The caller's query replaces the cached one and is initialised before it loads.
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion
    }
}
