/*
 * Entity for a stored view state row with a hash code, serialized data and a creation time in
 * ticks. FindExistingViewState reuses a matching stored row by refreshing its tick stamp.
 * DeleteOlderThan passes through to the collection's batched purge, so refreshed rows survive
 * purges keyed on that stamp.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ViewState : esViewState
	{
		private ViewStateQuery query;

		// Apply BO logic here
		#region Applied Business Rules

		public override void AddNew()
		{
			base.AddNew();
			// New rows start with Guid.Empty as Id, zero ticks and empty data.
			this.Id                 = Guid.Empty;
			this.CreatedUtcTicks    = 0;
			this.ViewStateData      = "";
		}

        #endregion

        public static int DeleteOlderThan(DateTime dtUtc)
        {
            return ViewStateCollection.DeleteOlderThan(dtUtc);
        }

        /// <summary>
        /// Uses fresh ViewState objects for its SQL and neither reads nor changes this instance.
        /// </summary>
        public Guid FindExistingViewState(int hashCode, string viewStateData, long requestTimeTicks)
        {
            ViewState itemExists = new ViewState();
            // Table and column names come from the entity's source and query column metadata, in
            // brackets, while the hash and data travel as parameters. A row must match both the
            // hash code and the full data text.
            string sql = string.Format("SELECT [{2}] FROM [{0}] WHERE ([{1}] = @hashCode) AND ([{3}] = @viewStateData)",
                itemExists.es.Source,
                itemExists.Query.HashCode.ToString(),
                itemExists.Query.Id.ToString(),
                itemExists.Query.ViewStateData.ToString()
                );

            esParameters parms = new esParameters();
            parms.Add("hashCode", hashCode);
            parms.Add("viewStateData", viewStateData);
            object o = itemExists.ExecuteScalar(esQueryType.Text, sql, parms);

            // No matching row gives Guid.Empty.
            if (o == null)
            {
                return Guid.Empty;
            }
            else
            {
                // update the ticks
                ViewState item = new ViewState();

                string key = ((Guid)o).ToString();

                // A matching row has its CreatedUtcTicks set to requestTimeTicks, so a view state
                // reused now counts as new for DeleteOlderThan.
                string sqlUpdate = string.Format("UPDATE [{0}] SET [{1}] = @createdUtcTicks WHERE ([{2}] = @key)", item.es.Source, item.Query.CreatedUtcTicks.ToString(), item.Query.Id.ToString());
                esParameters parms2 = new esParameters();
                parms2.Add("createdUtcTicks", requestTimeTicks);
                parms2.Add("key", key);
                int i = item.ExecuteNonQuery(esQueryType.Text, sqlUpdate, parms2);

                // If more than one row matches, the id comes from whichever row the scalar query
                // returns first.
                return (Guid)o;
            }
        }

		#region One To One

				
		#endregion
		
 
		#region Data Properties

		#endregion
		
		#region Query Logic

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion

		public ViewState()
		{
		}

		public ViewState(DataRow row) : base(row)
		{
		}
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get { return ViewStateMetadata.Meta(); }
		}	

		protected override esViewStateQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ViewStateQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		
		[Browsable(false)]
		public ViewStateQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ViewStateQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
				
		public void QueryReset()
		{
			this.query = null;
		}
				
		public bool Load(ViewStateQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
