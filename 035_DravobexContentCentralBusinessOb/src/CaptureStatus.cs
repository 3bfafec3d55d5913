/*
 * Defines the entity for the capture status table, whose row with Id 1 holds a CaptureDatabaseFull
 * flag stored as 1 for full and 0 otherwise. IsCaptureStatusFull reads that flag.
 * SetCaptureStatusFull writes it, inserting row 1 if it is missing, and stops the AdmCCCaptureSvc
 * Windows service whenever the flag is set to full. The rest follows the generated pattern of one
 * cached dynamic query shared by GetDynamicQuery, Query and Load.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureStatus : esCaptureStatus
	{
        CaptureStatusQuery query;

        /// <summary>
        /// Returns false when row 1 is absent; otherwise it returns true only for a stored value of
        /// exactly 1. A null flag makes .Value throw.
        /// </summary>
        public static bool IsCaptureStatusFull()
        {
            CaptureStatusCollection collStatus = new CaptureStatusCollection();
            CaptureStatusQuery qryStatus = collStatus.Query;
            qryStatus.Select(qryStatus.CaptureDatabaseFull);
            qryStatus.Where(qryStatus.Id == 1);
            if (!qryStatus.Load())
                return false;
            if (collStatus[0].CaptureDatabaseFull.Value == 1)
                return true;
            else
                return false;
        }

        public static void SetCaptureStatusFull(bool isFull)
        {
            try
            {
                CaptureStatusCollection collStatus = new CaptureStatusCollection();
                CaptureStatusQuery qryStatus = collStatus.Query;
                // Id is selected along with the flag because the loaded row is saved back and
                // needs its key.
                qryStatus.Select(qryStatus.Id, qryStatus.CaptureDatabaseFull);
                qryStatus.Where(qryStatus.Id == 1);
                if (!qryStatus.Load())
                {
                    // No row 1 yet, so one is inserted with the requested flag.
                    CaptureStatus cap = new CaptureStatus();
                    cap.Id = 1;
                    cap.CaptureDatabaseFull = 0;
                    if (isFull)
                        cap.CaptureDatabaseFull = 1;
                    cap.Save();
                }
                else
                {
                    collStatus[0].CaptureDatabaseFull = 0;
                    if (isFull)
                        collStatus[0].CaptureDatabaseFull = 1;
                    collStatus.Save();
                }
            }
            catch (Exception ex)
            {
                // Errors while clearing the flag are rethrown to the caller. Errors while setting
                // it are logged, and the service stop below still runs.
                if (!isFull)
                    throw;
                LogHelper.Log(ex, TraceEventType.Error,
                    "Capture Service");
                LogHelper.Log("CaptureStatus: could not record the capture-halt flag, most likely because SQL is unreachable. Halting the capture service anyway — continuing would risk building documents from partially-read items.",
                    TraceEventType.Error, "Capture Service");
                // fall through and still stop the service instead of letting it spin on an item that can't progress
            }
            // Reached on every call that asks for full, whether or not the flag was saved.
            if (isFull)
            {
                try
                {
                    // Stops the capture Windows service by name. Any exception, such as the
                    // service not running, is logged and not rethrown.
                    System.ServiceProcess.ServiceController ctl =
                        new System.ServiceProcess.ServiceController("AdmCCCaptureSvc");
                    ctl.Stop();
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex, TraceEventType.Error,
                        "Capture Service");
                }
            }
        }

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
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

		public CaptureStatus()
		{
		}

		public CaptureStatus(DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return CaptureStatusMetadata.Meta(); }
		}

		protected override esCaptureStatusQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new CaptureStatusQuery();
                this.InitQuery(query);
            }

			return query;
        }

        /// <summary>
        /// Dynamic Query Object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
		public CaptureStatusQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new CaptureStatusQuery();
                    InitQuery(query);
                }

                return query;
			}
		}

        /// <summary>
        /// Allow the instantiated esCaptureStatus object to abandon it's instantiated Dynamic Query item.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Loads data into this instance from the specified query
        /// </summary>
        /// <param name="query">A user instantiated query object</param>
		public bool Load(CaptureStatusQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
