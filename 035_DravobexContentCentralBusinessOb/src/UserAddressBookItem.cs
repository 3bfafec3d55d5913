/*
 * Extends the generated UserAddressBookItem entity, a stored contact belonging to a user, with
 * email, fax, contact name and company name. It adds lookups by user plus a trimmed, lowercased
 * value, and one-line display strings built from the XSS-safe form of each field. A helper records
 * an email address for a user. UpToUserByUserId lazily loads the owning User and keeps UserId in
 * step, and ApplyPreSaveKeys copies the User's Id before saving.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserAddressBookItem' table
	/// </summary>
	
	[Serializable]
	public class UserAddressBookItem : esUserAddressBookItem
	{
		public override void AddNew() {
			base.AddNew();
			// New rows get Guid.Empty and empty strings instead of nulls, so every field starts
			// out non-null.
			this.UserId = Guid.Empty;
			this.Email = "";
			this.Fax = "";
			this.ContactName = "";
			this.CompanyName = "";
		}

		public int GetCountByUserAndEmail(Guid userId, string email) {
			this.Query.Where(this.Query.And(this.Query.UserId.Equal(userId), this.Query.Email.Equal(email.Trim().ToLower())));
			// CountAll makes ExecuteScalar return the number of matching rows instead of loading
			// them.
			this.Query.es.CountAll = true;
			return (int)this.Query.ExecuteScalar();
		}

		public bool LoadByUserAndFax(Guid userId, string fax) {
			// Same trim and lowercase normalisation as the email count, applied to fax.
			this.Query.Where(this.Query.And(this.Query.UserId.Equal(userId), this.Query.Fax.Equal(fax.Trim().ToLower())));
			return this.Query.Load();
		}

		public bool LoadByUserAndContactName(Guid userId, string contactName) {
			this.Query.Where(this.Query.And(this.Query.UserId.Equal(userId), this.Query.ContactName.Equal(contactName.Trim().ToLower())));
			return this.Query.Load();
		}

		public string SingleLineItemForEmail {
			get {
				// Parts are joined with ", " and the company is left out when empty. For example,
				// contact C, an empty company and email E give "C, E".
				string line = this.ContactNameXssSafe;
				if(!string.IsNullOrEmpty(this.CompanyName)) line += ", " + this.CompanyNameXssSafe;
				line += ", " + this.EmailXssSafe;
				return line;
			}
		}

		public string SingleLineItemForFax {
			get {
				string line = this.ContactNameXssSafe;
				if(!string.IsNullOrEmpty(this.CompanyName)) line += ", " + this.CompanyNameXssSafe;
				line += ", " + this.FaxXssSafe;
				return line;
			}
		}

		public static void AddEmailAddressToAddressBookIfNotExists(User user, string emailAddress)
		{
			UserAddressBookItem addressBookItem= new UserAddressBookItem();
			// A new row is started only when none exists for this user and address, with the
			// address used as the contact name. Either way, Email is then set when the address is
			// non-empty, and Save is attempted, with any exception it throws swallowed. user.Id
			// must be set.
			if (addressBookItem.GetCountByUserAndEmail(user.Id.Value, emailAddress) == 0){
				addressBookItem.AddNew();
				addressBookItem.UserId = user.Id.Value;
				addressBookItem.ContactName = emailAddress;
			}
			if(!string.IsNullOrEmpty(emailAddress)) {
				addressBookItem.Email = emailAddress;
			}
			try {
				addressBookItem.Save();
			}
			catch {
			}
		}

		/// <summary>
		/// Each of these passes the raw field through Security.MakeStringXssSafe, and the
		/// single-line properties above are built from them.
		/// </summary>
		public string EmailXssSafe { get { return Security.MakeStringXssSafe(Email, int.MaxValue); } }

		public string FaxXssSafe { get { return Security.MakeStringXssSafe(Fax, int.MaxValue); } }

		public string ContactNameXssSafe { get { return Security.MakeStringXssSafe(ContactName, int.MaxValue); } }

		public string CompanyNameXssSafe { get { return Security.MakeStringXssSafe(CompanyName, int.MaxValue); } }
		
		#region UpToUserByUserId - Many To One
		
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Loads the owning User on first read when UserId is set, on the same named
				// connection. It then registers the User so ApplyPreSaveKeys copies its Id into
				// UserId.
				if(this._UpToUserByUserId == null && UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}
				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				

				// This is a reference comparison, so re-assigning the same User raises no
				// PropertyChanged.
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if(changed) this.OnPropertyChanged("UpToUserByUserId");
			}
		}
		#endregion
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		/// <summary>
		/// Called by ApplyPreSaveKeys
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
            // Skipped for deleted rows. Otherwise UserId follows the cached User's Id at save
            // time.
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		/// <summary>
		/// Called by ApplyPostSaveKeys
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#region Constructors
		public UserAddressBookItem() : base()
		{
		}

		public UserAddressBookItem(DataRow row) : base(row)
		{
		}
		#endregion
		
		/// <summary>
		/// Gets the related Metadata, used for dynamic queries.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return UserAddressBookItemMetadata.Meta(); }
		}
		
		#region Dynamic Query Related
		
		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery and Load; the lookup methods above
		/// add their filters to it.
		/// </summary>
		UserAddressBookItemQuery query;
		
		/// <summary>
		/// Get the query set that was used to load the object, if any, for use in subsequent re-queries.
		/// </summary>
		protected override esUserAddressBookItemQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UserAddressBookItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[Browsable(false)]
		public UserAddressBookItemQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UserAddressBookItemQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// This resets the Query and DynamicQuery objects.
		/// Call this each time you reuse the entity, so that a fresh one is created
		/// when you re-query the data source.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(UserAddressBookItemQuery query)
		{
			// Replaces the stored query, discarding any filters built earlier through Query.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion		
		

	}
}
