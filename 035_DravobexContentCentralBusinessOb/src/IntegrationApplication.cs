/*
 * Stores one configured integration (QuickBooks, Sage, Workday, Epicor, Nucleus One and others) as
 * an EntitySpaces entity, and keeps its settings as key/value rows tied to the entity's Id. Reads
 * go through GetSetting, which respects a Locked flag kept in the database and waits until it
 * clears or expires. Writes go through UpdateSettingByKey, which clears every typed value column,
 * fills one, and sends keys listed in _SecureKeys to the secured string column. Child collections
 * load lazily, register for post-save, and have new items stamped with this Id. A delete first
 * detaches or clears related data. The nested per-application Settings classes turn typed
 * properties into these same get and update calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EpicorRestAPI;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity for one integration application row. Settings live as separate key/value rows, not as
	/// columns of this row, so most callers use the nested Settings wrappers rather than this class
	/// directly.
	/// </summary>
	[Serializable]
	public class IntegrationApplication : esIntegrationApplication
	{
		/// <summary>
		/// Cached child collections. Each stays null until its property is first read.
		/// ApplyPostSaveKeys checks these fields directly, so collections that were never read are
		/// skipped during save.
		/// </summary>
		private DocTypeFieldListEpicorCollection _DocTypeFieldListEpicorCollectionByIntegrationApplicationId;
		private DocTypeFieldListQuickBooksDesktopCollection _DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId;
		private DocTypeFieldListQuickBooksOnlineCollection _DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId;
		private DocTypeFieldListSage50Collection _DocTypeFieldListSage50CollectionByIntegrationApplicationId;
		private DocTypeFieldListSage50CanadaCollection _DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId;
		private DocTypeFieldListWorkdayCollection _DocTypeFieldListWorkdayCollectionByIntegrationApplicationId;
		private DocTypeFieldSelectiveFieldChoicesCollection _DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId;
		private IntegrationApplicationKeyValuePairCollection _IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId;
		private IntegrationServiceTaskCollection _IntegrationServiceTaskCollectionByIntegrationApplicationId;
		private WorkflowActionCollection _WorkflowActionCollectionByIntegrationApplicationId;
		/// <summary>
		/// One query object shared by GetDynamicQuery, Query and Load. QueryReset drops it so the
		/// next access builds a fresh one.
		/// </summary>
		private IntegrationApplicationQuery query;

		public IntegrationApplication()
		{
		}

		public IntegrationApplication(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Converts the stored Application string both ways. Reading parses the name exactly, so a
		/// null or unknown name makes Enum.Parse throw. Writing ApplicationType.Sage50 stores
		/// "Sage50".
		/// </summary>
		public ApplicationType ApplicationEnum
		{
			get { return (ApplicationType)Enum.Parse(typeof(ApplicationType), this.Application); }
			set { this.Application = value.ToString(); }
		}

		/// <summary>
		/// Loads at most one row whose Application name matches the type and returns whether a row
		/// was found. The query has no ordering, so if several rows share a type, the database
		/// decides which one loads.
		/// </summary>
		public bool LoadFirstByType(IntegrationApplication.ApplicationType type)
		{
			esIntegrationApplicationQuery q = this.GetDynamicQuery();
			q.Where(q.Application == type.ToString());
			q.es.Top = 1;

			return q.Load();
		}

		/// <summary>
		/// The key is turned into its ToString name, so an enum key and its name string address the
		/// same row. Nothing happens when no row exists. The entity must already have an Id, or
		/// Id.Value throws.
		/// </summary>
		public void DeleteSettingByKey<T>(T key)
		{
			var setting = new IntegrationApplicationKeyValuePair();

			if (setting.LoadByIntegrationApplicationAndKey(this.Id.Value, key.ToString()) == true)
			{
				setting.MarkAsDeleted();
				setting.Save();
			}
		}

		/// <summary>
		/// Writes one setting so that exactly one typed column holds the value. The dispatch
		/// compares exact runtime types. A bool? with a value boxes to bool and matches, but a null
		/// value fails at value.GetType() before anything is saved.
		/// </summary>
		public void UpdateSettingByKey<T>(T key, object value)
		{
			var setting = 
				IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(
					this.Id, key.ToString());

			// All four columns are reset first, so changing a setting from int to string cannot
			// leave the old int behind.
			setting.ValueBool = null;
			setting.ValueInt = null;
			setting.ValueDateTime = null;
			setting.ValueString = null;

			if(value.GetType() == typeof(bool))
			{
				setting.ValueBool = (bool)value;
			}
			else if (value.GetType() == typeof(int))
			{
				setting.ValueInt = (int)value;
			}
			else if (value.GetType() == typeof(DateTime))
			{
				setting.ValueDateTime = (DateTime)value;
			}
			else if (value.GetType() == typeof(string))
			{
				// List<object>.Contains compares boxed enums by type and value.
				// Workday.Key.Password therefore matches, but the string "Password" does not, and
				// neither does a same-named member of a different Key enum. Callers must pass the
				// enum itself for a secret to land in ValueString_Secured.
				if(this._SecureKeys.Contains(key) == true)
				{
					setting.ValueString_Secured = (string)value;
				}
				else
				{
					setting.ValueString = (string)value;
				}
			}
			else
			{
				// Types other than the four handled, such as Guid or long, are rejected here. That
				// is why the Epicor License and ApiVersionEnum setters convert their values to
				// strings first.
				throw new Exception("Value type cannot be determined.");
			}

			setting.Save();
		}


		/// <summary>
		/// One monitor object per "{Id}_{key}", shared by every instance in the process, so two
		/// entity objects for the same application serialise on the same key. Entries are never
		/// removed. Across processes, only the Locked column coordinates access.
		/// </summary>
		private static readonly ConcurrentDictionary<string, object> _settingsKeyLevelLock =
			new ConcurrentDictionary<string, object>();

		/// <summary>
		/// Waits for any existing database lock through GetSetting, then marks the row Locked, all
		/// inside the per-key monitor. That monitor is re-entrant, so GetSetting's own lock on the
		/// same object does not block this thread. The returned object is the row read before
		/// locking, not the one saved with Locked set. The caller must call UnlockSettingByKey
		/// afterwards, as OperateOnTask_DocsAndFolders does in its finally block.
		/// </summary>
		public IntegrationApplicationKeyValuePair GetAndLockSetting<T>(T key)
		{
			IntegrationApplicationKeyValuePair returnValue;
			var fullKeyLevelLockKey = this.GetFullSettingsKeyLevelLockKey(key);

			lock(_settingsKeyLevelLock.GetOrAdd(fullKeyLevelLockKey, new object()))
			{
				returnValue = this.GetSetting(key);
				this.LockSettingByKey(key);
			}

			return returnValue;
		}

		/// <summary>
		/// Builds the monitor key from the Id and the key's ToString. For example,
		/// Key.Task_DocsAndFolders gives "&lt;id&gt;_Task_DocsAndFolders", the same as the string
		/// "Task_DocsAndFolders". An Id with no value throws here.
		/// </summary>
		private string GetFullSettingsKeyLevelLockKey<T>(T key)
		{
			return $"{this.Id.Value}_{key}";
		}

		/// <summary>
		/// Sets the flag and a UTC timestamp on a freshly fetched row without checking for an
		/// existing lock. Only GetAndLockSetting waits before calling this.
		/// </summary>
		public IntegrationApplicationKeyValuePair LockSettingByKey<T>(T key)
		{
			var setting =
				IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(
					this.Id, key.ToString());

			setting.Locked = true;
			setting.LockedUtc = DateTime.UtcNow;
			setting.Save();

			return setting;
		}

		/// <summary>
		/// Reuses the row the caller passes in to avoid another fetch. Only Locked is cleared;
		/// LockedUtc keeps its last value.
		/// </summary>
		public IntegrationApplicationKeyValuePair UnlockSettingByKey<T>(
			T key, IntegrationApplicationKeyValuePair setting = null)
		{
			if(setting == null)
			{
				setting =
					IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(
						this.Id, key.ToString());
			}

			setting.Locked = false;
			setting.Save();

			return setting;
		}

		/// <summary>
		/// A lock older than LockTimeoutInSeconds counts as stale and is cleared and saved here, so
		/// this returns false for it. For example, with a 60-second timeout, a lock set 90 seconds
		/// ago is released while one set 30 seconds ago still reads as locked. A null Locked value
		/// makes .Value throw.
		/// </summary>
		private bool GetSettingIsLocked<T>(
			T key, IntegrationApplicationKeyValuePair setting = null)
		{
			if(setting == null)
			{
				setting =
					IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(
						this.Id, key.ToString());
			}

			if(setting.Locked.Value == true)
			{
				if(setting.LockedUtc < DateTime.UtcNow -
					TimeSpan.FromSeconds(IntegrationApplicationKeyValuePair.LockTimeoutInSeconds))
				{
					this.UnlockSettingByKey(key, setting);
				}
			}

			return setting.Locked.Value;
		}

		/// <summary>
		/// The whole wait runs inside the per-key monitor, so other threads in this process asking
		/// for the same key block behind it. The deadline is the lock timeout plus 5 seconds,
		/// measured from when waiting starts. In most cases the stale-lock check inside
		/// GetSettingIsLocked ends the wait earlier.
		/// </summary>
		public IntegrationApplicationKeyValuePair GetSetting<T>(T key)
		{
			var fullKeyLevelLockKey = this.GetFullSettingsKeyLevelLockKey(key);

			lock(_settingsKeyLevelLock.GetOrAdd(fullKeyLevelLockKey, new object()))
			{
				var setting =
					IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(
						this.Id, key.ToString());

				if(this.GetSettingIsLocked(key, setting) == false)
				{
					return setting;
				}
				else
				{
					var startTime = DateTime.UtcNow;
					var unlockWaitExpirationTime = startTime +
						TimeSpan.FromSeconds(
							IntegrationApplicationKeyValuePair.LockTimeoutInSeconds) +
							TimeSpan.FromSeconds(5);

					while(true)
					{
						// Polls every 250 ms. Each check re-reads the row, so a release made by
						// another process is seen.
						System.Threading.Thread.Sleep(250);

						if(this.GetSettingIsLocked(key) == true)
						{
							if(DateTime.UtcNow >= unlockWaitExpirationTime)
							{
								// Past the deadline, the lock is forced open and that row is
								// returned, so this method always returns a value.
								return this.UnlockSettingByKey(key);
							}
						}
						else
						{
							break;
						}
					}

					// The row is read again after the release, because the holder may have changed
					// its value before unlocking.
					return
						IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(
							this.Id, key.ToString());
				}
			}
		}

		//Checking the row state here because we need
		//	to delete additional items not contained
		//	in the es (one to many relationships).
		public override void Save()
		{
			// A pending delete is undone here so the row's values and child collections can be
			// read while related data is cleaned up. MarkAsDeleted restores the delete just before
			// base.Save.
			if (this.es.RowState == DataRowState.Deleted)
			{
				this.RejectChanges();

				// Only five application types have their field-list rows' data-source associations
				// cleared. Epicor, MDCRM, SageX3, NucleusOne and DravobexCCStandardIntegration
				// fall to default. An unparseable Application value throws in ApplicationEnum and
				// stops the delete.
				switch(this.ApplicationEnum)
				{
					case ApplicationType.QuickBooksDesktop:
						// The collection already loads by IntegrationApplicationId; the Where
						// repeats that filter on the loaded items, and only their Ids are passed
						// on.
						var qbdFieldsIds =
							this.DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId
							.Where(l => l.IntegrationApplicationId == this.Id.Value)
							.Select(l => l.Id.Value).ToList();

						DocTypeFieldCollection.ClearAllIntegrationDataSourceAssociationsById(qbdFieldsIds);
						break;
					case ApplicationType.QuickBooksOnline:
						var qboFieldsIds =
							this.DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId
							.Where(l => l.IntegrationApplicationId == this.Id.Value)
							.Select(l => l.Id.Value).ToList();

						DocTypeFieldCollection.ClearAllIntegrationDataSourceAssociationsById(qboFieldsIds);
						break;
					case ApplicationType.Sage50:
						var s50FieldsIds =
							this.DocTypeFieldListSage50CollectionByIntegrationApplicationId
							.Where(l => l.IntegrationApplicationId == this.Id.Value)
							.Select(l => l.Id.Value).ToList();

						DocTypeFieldCollection.ClearAllIntegrationDataSourceAssociationsById(s50FieldsIds);
						break;
					case ApplicationType.Workday:
						var wf1FieldsIds =
							this.DocTypeFieldListWorkdayCollectionByIntegrationApplicationId
							.Where(l => l.IntegrationApplicationId == this.Id.Value)
							.Select(l => l.Id.Value).ToList();

						DocTypeFieldCollection.ClearAllIntegrationDataSourceAssociationsById(wf1FieldsIds);
						break;
					case ApplicationType.Sage50Canada:
						var s50CanFieldsIds =
							this.DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId
							.Where(l => l.IntegrationApplicationId == this.Id.Value)
							.Select(l => l.Id.Value).ToList();

						DocTypeFieldCollection.ClearAllIntegrationDataSourceAssociationsById(s50CanFieldsIds);
						break;
					default:
						break;
				}

				//Clean up doctype field external lookups.
				var externalLookups = new DocTypeFieldExternalLookupCollection();

				// Every external lookup in the database is loaded and checked one by one. Only the
				// four data-source types listed can be marked for deletion; lookups of any other
				// type are left alone. When no rows load, nothing is saved.
				if(externalLookups.LoadAll() == true)
				{
					foreach(var lu in externalLookups)
					{
						switch(
							lu.UpToExternalDataSourceByExternalDataSourceId
							.DataSourceTypeEnum)
						{
							case ExternalDataSourceType.WorkdayIntegration:
								if(lu.DataSourceSpecificAsWorkdayIntegration.IntegrationApplicationId
									== this.Id.Value)
								{
									lu.MarkAsDeleted();
								}

								break;
							case ExternalDataSourceType.Sage50Integration:
								if(lu.DataSourceSpecificAsSage50Integration.IntegrationApplicationId
									== this.Id.Value)
								{
									lu.MarkAsDeleted();
								}

								break;
							case ExternalDataSourceType.QuickBooksDesktopIntegration:
								if(lu.DataSourceSpecificAsQuickBooksDesktopIntegration.IntegrationApplicationId
									== this.Id.Value)
								{
									lu.MarkAsDeleted();
								}

								break;
							case ExternalDataSourceType.QuickBooksOnlineIntegration:
								if(lu.DataSourceSpecificAsQuickBooksOnlineIntegration.IntegrationApplicationId
									== this.Id.Value)
								{
									lu.MarkAsDeleted();
								}

								break;
						}
					}

					// One collection save persists all the deletions marked in the loop.
					externalLookups.Save();
				}

				//Handle alerts: make them unavailable to the current application
				//	rather than deleting them outright.
				foreach(var alert in this.WorkflowActionCollectionByIntegrationApplicationId)
				{
					alert.IntegrationApplicationId = null;
				}

				this.WorkflowActionCollectionByIntegrationApplicationId.Save();
				this.MarkAsDeleted();
			}

			// Reached on every path. For a delete, the row has been marked deleted again just
			// above.
			base.Save();
		}

		#region Hierarchical properties

		/// <summary>
		/// Reads the child rows lazily, with the same connection name as this entity. The
		/// collection is registered for post-save under the property name. It loads only when this
		/// entity already has an Id, so a new entity gets an empty collection whose fks entry fills
		/// in new items later. The setter accepts only null, which drops the cache and the
		/// post-save registration so the next read reloads from the database.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldListEpicorCollection DocTypeFieldListEpicorCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldListEpicorCollection();
					this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldListEpicorCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldListEpicorCollectionByIntegrationApplicationId");
					this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldListEpicorCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same lazy-load and null-only setter pattern as the Epicor list. Save reads this
		/// collection when a QuickBooks Desktop application is deleted.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldListQuickBooksDesktopCollection DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldListQuickBooksDesktopCollection();
					this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId");
					this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for QuickBooks Online field-list rows. Save reads it when deleting a
		/// QuickBooks Online application.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldListQuickBooksOnlineCollection DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldListQuickBooksOnlineCollection();
					this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId");
					this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for Sage 50 field-list rows, used by Save for Sage50 deletes.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldListSage50Collection DocTypeFieldListSage50CollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldListSage50CollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldListSage50Collection();
					this._DocTypeFieldListSage50CollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldListSage50CollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldListSage50CollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldListSage50CollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldListSage50CollectionByIntegrationApplicationId");
					this._DocTypeFieldListSage50CollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldListSage50CollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for Sage 50 Canada field-list rows, used by Save for Sage50Canada deletes.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldListSage50CanadaCollection DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldListSage50CanadaCollection();
					this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId");
					this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for Workday field-list rows, used by Save for Workday deletes.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldListWorkdayCollection DocTypeFieldListWorkdayCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldListWorkdayCollection();
					this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldListWorkdayCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldListWorkdayCollectionByIntegrationApplicationId");
					this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldListWorkdayCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for selective field choice rows. Save does not clear these on delete.
		/// </summary>
		[XmlIgnore]
		public DocTypeFieldSelectiveFieldChoicesCollection DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId == null)
				{
					var collection = new DocTypeFieldSelectiveFieldChoicesCollection();
					this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId");
					this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for this application's setting rows. GetSetting and UpdateSettingByKey
		/// read and write rows directly rather than through this cached collection, so a collection
		/// loaded earlier does not show later setting changes until it is reset to null.
		/// </summary>
		[XmlIgnore]
		public IntegrationApplicationKeyValuePairCollection IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId == null)
				{
					var collection = new IntegrationApplicationKeyValuePairCollection();
					this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId");
					this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for integration service tasks.
		/// </summary>
		[XmlIgnore]
		public IntegrationServiceTaskCollection IntegrationServiceTaskCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._IntegrationServiceTaskCollectionByIntegrationApplicationId == null)
				{
					var collection = new IntegrationServiceTaskCollection();
					this._IntegrationServiceTaskCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("IntegrationServiceTaskCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._IntegrationServiceTaskCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._IntegrationServiceTaskCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("IntegrationServiceTaskCollectionByIntegrationApplicationId");
					this._IntegrationServiceTaskCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("IntegrationServiceTaskCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for workflow actions. Save walks this collection to detach actions before
		/// a delete.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByIntegrationApplicationId
		{
			get
			{
				if(this._WorkflowActionCollectionByIntegrationApplicationId == null)
				{
					var collection = new WorkflowActionCollection();
					this._WorkflowActionCollectionByIntegrationApplicationId = collection;

					collection.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByIntegrationApplicationId", collection);

					if(this.Id.HasValue)
					{
						collection.Query.Where(collection.Query.IntegrationApplicationId == this.Id);
						collection.Query.Load();
						collection.fks.Add("IntegrationApplicationId", this.Id);
					}
				}

				return this._WorkflowActionCollectionByIntegrationApplicationId;
			}
			set
			{
				if(value != null)
				{
					throw new Exception("'value' Must be null");
				}

				if(this._WorkflowActionCollectionByIntegrationApplicationId != null)
				{
					this.RemovePostSave("WorkflowActionCollectionByIntegrationApplicationId");
					this._WorkflowActionCollectionByIntegrationApplicationId = null;
					this.OnPropertyChanged("WorkflowActionCollectionByIntegrationApplicationId");
				}
			}
		}

		/// <summary>
		/// Describes the ten child collections by property name and element type. The names are
		/// plain strings, so they must stay identical to the property names above.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			return new List<esPropertyDescriptor>
			{
				new esPropertyDescriptor(this, "DocTypeFieldListEpicorCollectionByIntegrationApplicationId",
					typeof(DocTypeFieldListEpicorCollection), new DocTypeFieldListEpicor()),
				new esPropertyDescriptor(this, "DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId",
					typeof(DocTypeFieldListQuickBooksDesktopCollection), new DocTypeFieldListQuickBooksDesktop()),
				new esPropertyDescriptor(this, "DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId",
					typeof(DocTypeFieldListQuickBooksOnlineCollection), new DocTypeFieldListQuickBooksOnline()),
				new esPropertyDescriptor(this, "DocTypeFieldListSage50CollectionByIntegrationApplicationId",
					typeof(DocTypeFieldListSage50Collection), new DocTypeFieldListSage50()),
				new esPropertyDescriptor(this, "DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId",
					typeof(DocTypeFieldListSage50CanadaCollection), new DocTypeFieldListSage50Canada()),
				new esPropertyDescriptor(this, "DocTypeFieldListWorkdayCollectionByIntegrationApplicationId",
					typeof(DocTypeFieldListWorkdayCollection), new DocTypeFieldListWorkday()),
				new esPropertyDescriptor(this, "DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId",
					typeof(DocTypeFieldSelectiveFieldChoicesCollection), new DocTypeFieldSelectiveFieldChoices()),
				new esPropertyDescriptor(this, "IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId",
					typeof(IntegrationApplicationKeyValuePairCollection), new IntegrationApplicationKeyValuePair()),
				new esPropertyDescriptor(this, "IntegrationServiceTaskCollectionByIntegrationApplicationId",
					typeof(IntegrationServiceTaskCollection), new IntegrationServiceTask()),
				new esPropertyDescriptor(this, "WorkflowActionCollectionByIntegrationApplicationId",
					typeof(WorkflowActionCollection), new WorkflowAction())
			};
		}

		/// <summary>
		/// Intentionally empty: this entity has no parent whose key must be copied in before it
		/// saves.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
		}

		/// <summary>
		/// Runs once this row has been saved and has its Id. The Id is copied into every added item
		/// of each collection that was actually read. For example, a new application with a
		/// key/value pair added to its collection gets its Id, then the pair gets that
		/// IntegrationApplicationId before the post-save collections are written. Existing items
		/// keep their foreign key.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldListEpicorCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldListQuickBooksDesktopCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldListQuickBooksOnlineCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._DocTypeFieldListSage50CollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldListSage50CollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldListSage50CanadaCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldListWorkdayCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._DocTypeFieldSelectiveFieldChoicesCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._IntegrationApplicationKeyValuePairCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._IntegrationServiceTaskCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._IntegrationServiceTaskCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}

			if(this._WorkflowActionCollectionByIntegrationApplicationId != null)
			{
				foreach(var item in this._WorkflowActionCollectionByIntegrationApplicationId)
				{
					if(item.es.IsAdded)
					{
						item.IntegrationApplicationId = this.Id;
					}
				}
			}
		}

		/// <summary>
		/// Intentionally empty: there are no one-to-one children.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

		/// <summary>
		/// Settings whose string values are stored in ValueString_Secured instead of ValueString.
		/// The entries are boxed enum values, matched by type and value. A key added here must also
		/// have its getter read ValueString_Secured, or the getter returns null. Epicor.Key.ApiKey
		/// is not listed, so it stays plain, which matches Epicor Settings.ApiKey reading
		/// ValueString.
		/// </summary>
		private List<object> _SecureKeys = new List<object>
		{
			QuickBooksOnline_Key.RealmId,
			QuickBooksOnline_Key.AccessToken,
			QuickBooksOnline_Key.RefreshToken,
			Workday.Key.Password,
			IntegrationApplication.Sage50.Key.CompanyPassword,
			IntegrationApplication.Sage50Canada.Key.CompanyPassword,
			IntegrationApplication.MDCRM.Key.CompanyPassword,
			IntegrationApplication.Epicor.Key.Password,
			IntegrationApplication.SageX3.Key.Password,
			IntegrationApplication.NucleusOne.Key.ApiKey
		};

		#region Query

		protected override IMetadata Meta
		{
			get
			{
				return IntegrationApplicationMetadata.Meta();
			}
		}

		/// <summary>
		/// Creates and initialises the shared query on first use and returns the same object
		/// afterwards, so conditions added by earlier calls stay on it until QueryReset.
		/// </summary>
		protected override esIntegrationApplicationQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new IntegrationApplicationQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		[Browsable(false)]
		public IntegrationApplicationQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new IntegrationApplicationQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's and initialises it. Later calls to Query or
		/// GetDynamicQuery keep using that object.
		/// </summary>
		public bool Load(IntegrationApplicationQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);

			return this.Query.Load();
		}

		#endregion

		#region Enums

		/// <summary>
		/// Member names are stored as text in the Application column through ApplicationEnum, so
		/// renaming a member stops existing rows from parsing.
		/// </summary>
		public enum ApplicationType
		{
			QuickBooksOnline,
			QuickBooksDesktop,
			Sage50,
			Workday,
			Sage50Canada,
			MDCRM,
			Epicor,
			SageX3,
			NucleusOne,
			DravobexCCStandardIntegration
		}

		/// <summary>
		/// Key names become the stored key strings. RealmId, AccessToken and RefreshToken are in
		/// _SecureKeys.
		/// </summary>
		public enum QuickBooksOnline_Key
		{
			UseSandbox,
			RealmId,
			Company,
			AccessToken,
			AccessTokenExpiration,
			RefreshToken,
			RefreshTokenExpiration
		}

		/// <summary>
		/// Key names become the stored key strings, so renaming one orphans the existing row.
		/// </summary>
		public enum QuickBooksDesktop_Key
		{
			LastConnectionRelatedServiceRestartTimeUtc,
			AuthorizationCompleted,
			Company,
			CompanyFileLocation,
			OperationTimeoutInSeconds,
			FileOpenTimeoutInSeconds,
			ConnectionIdleTimeoutInSeconds
		}

		#endregion

		/// <summary>
		/// Sage 50 setting keys, usage flags, a creation helper and a typed settings wrapper.
		/// </summary>
		public static class Sage50
		{
			/// <summary>
			/// The new entity is saved before the first setting is written, because
			/// UpdateSettingByKey needs this.Id. The company name is then seeded with the localized
			/// default.
			/// </summary>
			public static Guid AddNewAndReturnId()
			{
				var application = new IntegrationApplication();
				application.AddNew();
				application.ApplicationEnum = ApplicationType.Sage50;
				application.Save();

				application.UpdateSettingByKey(Key.CompanyName, 
					LocalizedResources.SR_DefaultCompany);

				return application.Id.Value;
			}

			/// <summary>
			/// Loads the entity once in the constructor and caches no values. Every property get or
			/// set is a database call through GetSetting or UpdateSettingByKey. The
			/// LoadByPrimaryKey result is not checked; if no row matches, Id stays null and the
			/// first setting access throws.
			/// </summary>
			public class Settings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				public string CompanyName
				{
					get
					{
						// Reading with the key's name string reaches the same row and lock as the
						// enum key. Writes pass the enum itself, which is what _SecureKeys
						// matching needs.
						return this._app.GetSetting(Key.CompanyName.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyName, value);
					}
				}

				public string CompanyUserName
				{
					get
					{
						return this._app.GetSetting(Key.CompanyUserName.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyUserName, value);
					}
				}

				/// <summary>
				/// Use only when establishing new connections
				/// Never use when verifying existing connections
				/// </summary>
				public string CompanyPassword
				{
					get
					{
						// Read from the secured column because Sage50.Key.CompanyPassword is in
						// _SecureKeys and is therefore written there.
						return this._app.GetSetting(Key.CompanyPassword.ToString()).ValueString_Secured;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyPassword, value);
					}
				}

				/// <summary>
				/// The nullable value is boxed to bool when it has a value. Setting null throws
				/// inside UpdateSettingByKey, so these nullable properties can only be cleared
				/// through DeleteSettingByKey.
				/// </summary>
				public bool? AuthorizationCompleted
				{
					get
					{
						return this._app.GetSetting(
							Key.AuthorizationCompleted).ValueBool;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.AuthorizationCompleted, value);
					}
				}

				public bool? ReauthorizationNeededMessageSent
				{
					get
					{
						return this._app.GetSetting(
							Key.ReauthorizationNeededMessageSent).ValueBool;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ReauthorizationNeededMessageSent, value);
					}
				}
			}

			public enum Key
			{
				CompanyName,
				CompanyUserName,
				CompanyPassword,
				AuthorizationCompleted,
				ReauthorizationNeededMessageSent
			}

			/// <summary>
			/// Bit flags that can be combined. FieldListAndLookup.HasFlag(FieldLookup) is true,
			/// while ExportData shares no bit with either.
			/// </summary>
			[Flags()]
			public enum OperationUsage
			{
				FieldList = 0b_0001, //1
				FieldLookup = 0b_0010, //2
				FieldListAndLookup = FieldList | FieldLookup, //3

				ExportData = 0b_0100 //4
			}
		}

		/// <summary>
		/// QuickBooks Desktop helpers. The keys come from the outer QuickBooksDesktop_Key enum
		/// rather than a nested Key.
		/// </summary>
		public static class QuickBooksDesktop
		{
			/// <summary>
			/// Same order as the Sage 50 helper: save first for the Id, then seed Company with the
			/// localized default.
			/// </summary>
			public static Guid AddNewAndReturnId()
			{
				var application = new IntegrationApplication();
				application.AddNew();
				application.ApplicationEnum = ApplicationType.QuickBooksDesktop;
				application.Save();

				application.UpdateSettingByKey(QuickBooksDesktop_Key.Company, 
					LocalizedResources.SR_DefaultCompany);

				return application.Id.Value;
			}

			public class Settings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				/// <summary>
				/// False when the company file location is null or empty. Otherwise it is the
				/// stored authorization flag, with null counting as false. For example, a location
				/// that is set plus an unset flag gives false. The two reads are separate database
				/// calls.
				/// </summary>
				public bool ConfigurationDataIsPresent
				{
					get
					{
						//If they configured it and it's currently enabled
						//	then this is true.
						return
							string.IsNullOrEmpty(this.CompanyFileLocation) ?
							false : this.AuthorizationCompleted.GetValueOrDefault();
					}
				}

				public string Company
				{
					get
					{
						return this._app.GetSetting(QuickBooksDesktop_Key.Company).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(QuickBooksDesktop_Key.Company, value);
					}
				}

				public string CompanyFileLocation
				{
					get
					{
						return this._app.GetSetting(QuickBooksDesktop_Key.CompanyFileLocation).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(QuickBooksDesktop_Key.CompanyFileLocation, value);
					}
				}

				/// <summary>
				/// Stored in ValueInt because the setter receives a boxed int.
				/// </summary>
				public int? ConnectionIdleTimeoutInSeconds
				{
					get
					{
						return this._app.GetSetting(
							QuickBooksDesktop_Key.ConnectionIdleTimeoutInSeconds).ValueInt;
					}
					set
					{
						this._app.UpdateSettingByKey(
							QuickBooksDesktop_Key.ConnectionIdleTimeoutInSeconds, value);
					}
				}

				/// <summary>
				/// Stored in ValueDateTime as given. Neither the setter nor UpdateSettingByKey
				/// converts the value to UTC.
				/// </summary>
				public DateTime? LastConnectionRelatedServiceRestartTimeUtc
				{
					get
					{
						return this._app.GetSetting(
							QuickBooksDesktop_Key.LastConnectionRelatedServiceRestartTimeUtc).ValueDateTime;
					}
					set
					{
						this._app.UpdateSettingByKey(
							QuickBooksDesktop_Key.LastConnectionRelatedServiceRestartTimeUtc, value);
					}
				}

				public bool? AuthorizationCompleted
				{
					get
					{
						return this._app.GetSetting(QuickBooksDesktop_Key.AuthorizationCompleted).ValueBool;
					}
					set
					{
						this._app.UpdateSettingByKey(QuickBooksDesktop_Key.AuthorizationCompleted, value);
					}
				}
			}

			[Flags()]
			public enum OperationUsage
			{
				FieldList = 0b_0001, //1
				FieldLookup = 0b_0010, //2
				FieldListAndLookup = FieldList | FieldLookup, //3

				ExportData = 0b_0100 //4
			}
		}

		/// <summary>
		/// Sage 50 Canada wrapper. It has no creation helper, and it reads the same
		/// secured-password arrangement as Sage 50 through its own Key enum.
		/// </summary>
		public static class Sage50Canada
		{
			public class Settings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				public string CompanyName
				{
					get
					{
						return this._app.GetSetting(Key.CompanyName.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyName, value);
					}
				}

				public string CompanyUserName
				{
					get
					{
						return this._app.GetSetting(Key.CompanyUserName.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyUserName, value);
					}
				}

				/// <summary>
				/// Use only when establishing new connections
				/// Never use when verifying existing connections
				/// </summary>
				public string CompanyPassword
				{
					get
					{
						return this._app.GetSetting(Key.CompanyPassword.ToString()).ValueString_Secured;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyPassword, value);
					}
				}

				/// <summary>
				/// Kept as a plain string; the path is not checked for existence when stored.
				/// </summary>
				public string CompanySaiFilePath
				{
					get
					{
						return this._app.GetSetting(Key.CompanySaiFilePath.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanySaiFilePath, value);
					}
				}

				public bool? ReauthorizationNeededMessageSent
				{
					get
					{
						return this._app.GetSetting(
							Key.ReauthorizationNeededMessageSent).ValueBool;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ReauthorizationNeededMessageSent, value);
					}
				}
			}

			public enum Key
			{
				CompanyName,
				CompanyUserName,
				CompanyPassword,
				CompanySaiFilePath,
				ReauthorizationNeededMessageSent
			}

			[Flags()]
			public enum OperationUsage
			{
				FieldList = 0b_0001, //1
				FieldLookup = 0b_0010, //2
				FieldListAndLookup = FieldList | FieldLookup, //3

				ExportData = 0b_0100 //4
			}
		}

		/// <summary>
		/// Sage X3 connection settings. Password is the only secured key here.
		/// </summary>
		public static class SageX3
		{
			public class Settings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				public string ConnectionName
				{
					get
					{
						return this._app.GetSetting(
							Key.ConnectionName).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ConnectionName, value);
					}
				}

				public string UserName
				{
					get
					{
						return this._app.GetSetting(
							Key.UserName).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.UserName, value);
					}
				}

				public string Password
				{
					get
					{
						return this._app.GetSetting(
							Key.Password).ValueString_Secured;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.Password, value);
					}
				}

				/// <summary>
				/// A missing or null value reads as false. The setter passes a non-null bool, so it
				/// never hits the null case in UpdateSettingByKey.
				/// </summary>
				public bool UseHttps
				{
					get
					{
						return this._app.GetSetting(
							Key.UseHttps).ValueBool.GetValueOrDefault();
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.UseHttps, value);
					}
				}

				public string ServerName
				{
					get
					{
						return this._app.GetSetting(
							Key.ServerName).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ServerName, value);
					}
				}

				/// <summary>
				/// Port is kept as text, so nothing checks that it is numeric.
				/// </summary>
				public string Port
				{
					get
					{
						return this._app.GetSetting(
							Key.Port).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.Port, value);
					}
				}

				public string WebServicePoolAlias
				{
					get
					{
						return this._app.GetSetting(
							Key.WebServicePoolAlias).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.WebServicePoolAlias, value);
					}
				}

				/// <summary>
				/// Like UseHttps, an unset value reads as false.
				/// </summary>
				public bool EnableLogging
				{
					get
					{
						return this._app.GetSetting(
							Key.EnableLogging).ValueBool.GetValueOrDefault();
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.EnableLogging, value);
					}
				}
			}

			public enum Key
			{
				ConnectionName,
				UserName,
				Password,
				UseHttps,
				ServerName,
				Port,
				WebServicePoolAlias,
				EnableLogging
			}
		}

		/// <summary>
		/// MDCRM settings. CompanyPassword is secured; the other keys are plain strings or flags.
		/// </summary>
		public static class MDCRM
		{
			public class Settings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				public string CompanyName
				{
					get
					{
						return this._app.GetSetting(Key.CompanyName.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyName, value);
					}
				}

				public string ServerAddress
				{
					get
					{
						return this._app.GetSetting(Key.ServerAddress.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.ServerAddress, value);
					}
				}

				public string CompanyUserName
				{
					get
					{
						return this._app.GetSetting(Key.CompanyUserName.ToString()).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyUserName, value);
					}
				}

				/// <summary>
				/// Use only when establishing new connections
				/// Never use when verifying existing connections
				/// </summary>
				public string CompanyPassword
				{
					get
					{
						return this._app.GetSetting(Key.CompanyPassword.ToString()).ValueString_Secured;
					}
					set
					{
						this._app.UpdateSettingByKey(Key.CompanyPassword, value);
					}
				}

				public bool? ReauthorizationNeededMessageSent
				{
					get
					{
						return this._app.GetSetting(
							Key.ReauthorizationNeededMessageSent).ValueBool;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ReauthorizationNeededMessageSent, value);
					}
				}
			}

			public enum Key
			{
				ServerAddress,
				CompanyName,
				CompanyUserName,
				CompanyPassword,
				ReauthorizationNeededMessageSent
			}

			[Flags()]
			public enum OperationUsage
			{
				FieldList = 0b_0001, //1
				FieldLookup = 0b_0010, //2
				FieldListAndLookup = FieldList | FieldLookup, //3

				ExportData = 0b_0100 //4
			}
		}

		public static class Epicor
		{
			/// <summary>
			/// Read-only view shared by the live Settings class and the SettingsReadOnly snapshot,
			/// so consumers can take either one.
			/// </summary>
			public interface ISettings
			{
				string ConnectionName { get; }
				string AppPoolHost { get; }
				string AppPoolInstance { get; }
				string UserName { get; }
				string Password { get; }
				string ApiKey { get; }
				string ApiVersion { get; }
				EpicorRestVersion ApiVersionEnum { get; }
				Guid License { get; }
			}

			/// <summary>
			/// A snapshot that reads every key once at construction, so later reads make no
			/// database calls and the object can be serialized without the entity. Each GetSetting
			/// call may wait on a lock. LogRequests is exposed here but is not part of ISettings.
			/// </summary>
			[Serializable]
			public class SettingsReadOnly : ISettings
			{
				private string _connectionName;
				private string _appPoolHost;
				private string _appPoolInstance;
				private string _userName;
				private string _password;
				private string _apiKey;
				private string _apiVersion;
				private EpicorRestVersion _apiVersionEnum;
				private Guid _license;
				private bool _logRequests;

				public SettingsReadOnly(Guid integrationApplicationId)
				{
					var _app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);

					_connectionName = _app.GetSetting(
						Key.ConnectionName.ToString()).ValueString;

					_appPoolHost = _app.GetSetting(
						Key.AppPoolHost.ToString()).ValueString;

					_appPoolInstance = _app.GetSetting(
						Key.AppPoolInstance.ToString()).ValueString;

					_userName = _app.GetSetting(
						Key.UserName.ToString()).ValueString;

					_password = _app.GetSetting(
						Key.Password.ToString()).ValueString_Secured;

					_apiKey = _app.GetSetting(
						Key.ApiKey.ToString()).ValueString;

					_apiVersion = _app.GetSetting(
						Key.ApiVersion.ToString()).ValueString;

					// The version is parsed once here, so a bad stored value shows up when the
					// snapshot is built rather than on later reads.
					_apiVersionEnum = _apiVersion.Parse<EpicorRestVersion>();

					// A missing or malformed license string becomes Guid.Empty instead of
					// throwing.
					if(Guid.TryParse(_app.GetSetting(Key.License.ToString())
						.ValueString, out var license) == true)
					{
						_license = license;
					}
					else
					{
						_license = Guid.Empty;
					}

					_logRequests = _app.GetSetting(
						Key.LogRequests.ToString()).ValueBool.GetValueOrDefault();
				}

				public string ConnectionName => this._connectionName;
				public string AppPoolHost => this._appPoolHost;
				public string AppPoolInstance => this._appPoolInstance;
				public string UserName => this._userName;
				public string Password => this._password;
				public string ApiKey => this._apiKey;
				public string ApiVersion => this._apiVersion;
				public EpicorRestVersion ApiVersionEnum=> this._apiVersionEnum;
				public Guid License => this._license;
				public bool LogRequests => this._logRequests;
			}

			/// <summary>
			/// A live view: every get reads the current row, so values can change between reads.
			/// </summary>
			public class Settings : ISettings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				public string ConnectionName
				{
					get
					{
						return this._app.GetSetting(
							Key.ConnectionName).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ConnectionName, value);
					}
				}

				public string AppPoolHost
				{
					get
					{
						return this._app.GetSetting(
							Key.AppPoolHost).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.AppPoolHost, value);
					}
				}

				public string AppPoolInstance
				{
					get
					{
						return this._app.GetSetting(
							Key.AppPoolInstance).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.AppPoolInstance, value);
					}
				}

				public string UserName
				{
					get
					{
						return this._app.GetSetting(
							Key.UserName).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.UserName, value);
					}
				}

				public string Password
				{
					get
					{
						return this._app.GetSetting(
							Key.Password).ValueString_Secured;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.Password, value);
					}
				}

				public string ApiKey
				{
					get
					{
						return this._app.GetSetting(
							Key.ApiKey).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ApiKey, value);
					}
				}

				public string ApiVersion
				{
					get
					{
						return this._app.GetSetting(
							Key.ApiVersion).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ApiVersion, value);
					}
				}

				/// <summary>
				/// Both directions use the single ApiVersion key. Setting the enum writes its name,
				/// so ApiVersion and ApiVersionEnum always describe the same stored row.
				/// </summary>
				public EpicorRestVersion ApiVersionEnum
				{
					get
					{
						var apiVer = this.ApiVersion;
						return apiVer.Parse<EpicorRestVersion>();
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ApiVersion, value.ToString());
					}
				}

				/// <summary>
				/// Stored as a string because UpdateSettingByKey rejects Guid. A value that fails
				/// to parse reads back as Guid.Empty.
				/// </summary>
				public Guid License
				{ 
					get 
					{
						if(Guid.TryParse(this._app.GetSetting(Key.License).ValueString,
							out var license))
						{
							return license;
						}
						else
						{
							return Guid.Empty;
						}
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.License, value.ToString());
					}
				}

				public bool LogRequests
				{
					get
					{
						return this._app.GetSetting(
							Key.LogRequests).ValueBool.GetValueOrDefault();
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.LogRequests, value);
					}
				}
			}

			public enum Key
			{
				ConnectionName,
				AppPoolHost,
				AppPoolInstance,
				UserName,
				Password,
				ApiKey,
				ApiVersion,
				License,
				LogRequests
			}

			[Flags()]
			public enum OperationUsage
			{
				FieldList = 0b_0001, //1
				FieldLookup = 0b_0010, //2
				FieldListAndLookup = FieldList | FieldLookup, //3

				ExportData = 0b_0100 //4
			}
		}

		/// <summary>
		/// Nucleus One migration settings. Migration task state is stored as XML strings in single
		/// setting rows.
		/// </summary>
		public static class NucleusOne
		{
			public class Settings
			{
				private IntegrationApplication _app;

				public Settings(Guid integrationApplicationId)
				{
					_app = new IntegrationApplication();
					_app.LoadByPrimaryKey(integrationApplicationId);
				}

				public string ApiKey
				{
					get
					{
						return this._app.GetSetting(
							Key.ApiKey).ValueString_Secured;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.ApiKey, value);
					}
				}

				public string DestinationN1OrgId
				{
					get
					{
						return this._app.GetSetting(
							Key.DestinationN1OrgId).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.DestinationN1OrgId, value);
					}
				}

				public string DestinationN1OrgName
				{
					get
					{
						return this._app.GetSetting(
							Key.DestinationN1OrgName).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.DestinationN1OrgName, value);
					}
				}

				public string CurrentMigrationStep
				{
					get
					{
						return this._app.GetSetting(
							Key.CurrentMigrationStep).ValueString;
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.CurrentMigrationStep, value);
					}
				}

				/// <summary>
				/// An unset or empty value reads as Error. Any other stored name is parsed into the
				/// enum.
				/// </summary>
				public MissingDocumentFileHandling MissingDocumentFileHandlingEnum
				{
					get
					{
						var strVal =
							this._app.GetSetting(
							Key.MissingDocumentFileHandling).ValueString;

						if(string.IsNullOrEmpty(strVal))
						{
							return MissingDocumentFileHandling.Error;
						}
						else
						{
							return strVal.Parse<MissingDocumentFileHandling>();
						}
					}
					set
					{
						this._app.UpdateSettingByKey(
							Key.MissingDocumentFileHandling, value.ToString());
					}
				}

				/// <summary>
				/// The getter deserializes the stored XML; the setter serializes the object to XML
				/// and stores it as a plain ValueString.
				/// </summary>
				public NucleusOneMigrationTask_CatalogsAndDocTypes
					Task_CatalogsAndDocTypes
				{
					get
					{
						return this.GetMigrationTaskProperty
							<NucleusOneMigrationTask_CatalogsAndDocTypes>(
							Key.Task_CatalogsAndDocTypes);
					}
					set
					{
						this._app.UpdateSettingByKey(Key.Task_CatalogsAndDocTypes,
							Xml.SerializePlainXml(value));
					}
				}

				public NucleusOneMigrationTask_Users Task_Users
				{
					get
					{
						return this.GetMigrationTaskProperty
							<NucleusOneMigrationTask_Users>(Key.Task_Users);
					}
					set
					{
						this._app.UpdateSettingByKey(Key.Task_Users, Xml.SerializePlainXml(value));
					}
				}

				public NucleusOneMigrationTask_DocsAndFolders Task_DocsAndFolders
				{
					get
					{
						return this.GetMigrationTaskProperty
							<NucleusOneMigrationTask_DocsAndFolders>(Key.Task_DocsAndFolders);
					}
					set
					{
						this._app.UpdateSettingByKey(Key.Task_DocsAndFolders,
							Xml.SerializePlainXml(value));
					}
				}

				/// <summary>
				/// A locked read-modify-write of the documents-and-folders task. The task is read
				/// while the row is marked Locked, and the callback may change it. It is written
				/// back only if the callback returns true. The write goes through
				/// UpdateSettingByKey, which does not check Locked, so the lock holder can still
				/// save. The finally block unlocks even when reading or the callback throws. With
				/// no stored value, the callback receives null. The plain Task_DocsAndFolders
				/// setter does not take this lock.
				/// </summary>
				public void OperateOnTask_DocsAndFolders(
					Func<NucleusOneMigrationTask_DocsAndFolders, bool> taskCallback)
				{
					try
					{
						var task = this.GetAndLockMigrationTaskProperty
							<NucleusOneMigrationTask_DocsAndFolders>(
							Key.Task_DocsAndFolders, out var taskIntAppKvp);

						//Only save if it actually changed
						//	If it didn't change, the callback returns false
						if(taskCallback(task) == true)
						{
							this._app.UpdateSettingByKey(Key.Task_DocsAndFolders,
								Xml.SerializePlainXml(task));
						}
					}
					finally
					{
						this._app.UnlockSettingByKey(Key.Task_DocsAndFolders);
					}
				}

				public NucleusOneMigrationTask_FinalizeMigration Task_FinalizeMigration
				{
					get
					{
						return this.GetMigrationTaskProperty
							<NucleusOneMigrationTask_FinalizeMigration>(Key.Task_FinalizeMigration);
					}
					set
					{
						this._app.UpdateSettingByKey(Key.Task_FinalizeMigration,
							Xml.SerializePlainXml(value));
					}
				}

				/// <summary>
				/// A null ValueString, meaning an unset row, gives default(T) without calling the
				/// deserializer. Any non-null string, including an empty one, is passed to it.
				/// </summary>
				private T GetMigrationTaskProperty<T>(Key key)
					where T : NucleusOneMigrationTask
				{
					var setting = this._app.GetSetting(key);

					if(setting.ValueString == null)
					{
						return default(T);
					}

					return Xml.DeserializeXml<T>(setting.ValueString);
				}

				/// <summary>
				/// Same as GetMigrationTaskProperty, but the row is read through GetAndLockSetting,
				/// so it is left marked Locked. The caller must unlock it.
				/// </summary>
				private T GetAndLockMigrationTaskProperty<T>(
					Key key, out IntegrationApplicationKeyValuePair taskIntAppKvp)
					where T : NucleusOneMigrationTask
				{
					taskIntAppKvp = this._app.GetAndLockSetting(key);

					if(taskIntAppKvp.ValueString == null)
					{
						return default(T);
					}

					return Xml.DeserializeXml<T>(taskIntAppKvp.ValueString);
				}
			}

			/// <summary>
			/// Member names are the stored key strings. Only ApiKey is in _SecureKeys.
			/// </summary>
			public enum Key
			{
				ApiKey,
				DestinationN1OrgId,
				DestinationN1OrgName,
				MissingDocumentFileHandling,
				N1ProjectAccessType,
				CurrentMigrationStep,
				Task_CatalogsAndDocTypes,
				Task_DocsAndFolders,
				Task_Users,
				Task_DocumentMigrationComplete,
				Task_FinalizeMigration,
				Task_Finalized,
			}

			/// <summary>
			/// Error is also what MissingDocumentFileHandlingEnum returns when nothing is stored.
			/// </summary>
			public enum MissingDocumentFileHandling
			{
				Error,
				SubstituteWithPlaceholderFile
			}
		}

		/// <summary>
		/// Workday keys plus the enums that map SOAP services and custom reports to their
		/// operations through attributes. Workday.Key.Password is in _SecureKeys.
		/// </summary>
		public static class Workday
		{
			public enum Key
			{
				ConnectionName,
				TenantId,
				UserName,
				Password,
				ApiVersion,
				BaseURL,
				CustomReports
			}

			/// <summary>
			/// FilterData and PopulateFieldData reuse the values of FieldList and FieldLookup.
			/// Because two names share each value, ToString on such a value may return either name.
			/// </summary>
			[Flags]
			public enum OperationUsage
			{
				FieldList = 0b_0001, //1
				FieldLookup = 0b_0010, //2
				FieldListAndLookup = FieldList | FieldLookup, //3

				ExportData = 0b_0100, //4

				// The names the field details control uses: a field's choice list filters on the
				// data, a lookup populates field data.
				FilterData = FieldList,
				PopulateFieldData = FieldLookup
			}

			public enum ServiceType
			{
				Service,
				Report
			}

			//A List Of SOAP Services
			public enum ServiceService
			{
				/// <summary>
				/// The attribute ties this service to the enum listing its operations.
				/// </summary>
				[WorkdayService(typeof(Services.Resource_ManagementOperation))]
				Resource_Management
			}

			//Custom Report Services
			public enum ServiceReport
			{
				/// <summary>
				/// The attribute ties this entry to the custom-report operation enum.
				/// </summary>
				[WorkdayService(typeof(Reports.AllReportsOperation))]
				AllReports
			}

			public static class Reports
			{
				/// <summary>
				/// Report operations are bound to the ReportRest type. Execute declares object as
				/// its data type, since report rows have no fixed shape here.
				/// </summary>
				[WorkdayServiceEnum(typeof(ReportRest))]
				public enum AllReportsOperation
				{
					[WorkdayServiceOperation(typeof(object), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					Execute
				}
			}


			public static class Services
			{
				/// <summary>
				/// One attribute per Workday API version, v29_1 and v31_2. Each operation below
				/// carries a matching pair of data-type attributes, one for each version.
				/// </summary>
				[WorkdayServiceEnum(typeof(Integration.Workday.API.v29_1.Resource_Management.ServiceClientWrapper))]
				[WorkdayServiceEnum(typeof(Integration.Workday.API.v31_2.Resource_Management.ServiceClientWrapper))]
				public enum Resource_ManagementOperation
				{
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v29_1.Resource_Management.Purchase_Order_Outbound_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v31_2.Resource_Management.Purchase_Order_Outbound_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					Get_Purchase_Orders,
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v29_1.Resource_Management.Supplier_Contract_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v31_2.Resource_Management.Supplier_Contract_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					Get_Supplier_Contracts,
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v29_1.Resource_Management.Supplier_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v31_2.Resource_Management.Supplier_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					Get_Suppliers,
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v29_1.Resource_Management.Supplier_Connection_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v31_2.Resource_Management.Supplier_Connection_DataType), IntegrationApplication.Workday.OperationUsage.FieldListAndLookup)]
					Get_Supplier_Connections,
					/// <summary>
					/// The only operation flagged ExportData; every other Resource_Management
					/// operation is marked for field lists and lookups.
					/// </summary>
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v29_1.Resource_Management.Supplier_Invoice_DataType), IntegrationApplication.Workday.OperationUsage.ExportData)]
					[WorkdayServiceOperation(typeof(Integration.Workday.API.v31_2.Resource_Management.Supplier_Invoice_DataType), IntegrationApplication.Workday.OperationUsage.ExportData)]
					Submit_Supplier_Invoice
				}

			}

		}




	}
}
