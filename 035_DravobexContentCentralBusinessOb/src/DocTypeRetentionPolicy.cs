/*
 * Entity for a document type's retention policy, built on EntitySpaces base classes. It supplies
 * the period-length table, localized period labels, calendar helpers and a lazily loaded link to
 * the related DocType. Loading or assigning UpToDocType registers it as a pre-save dependency, and
 * ApplyPreSaveKeys copies its Id into DocTypeId before this row is written. The Query property and
 * GetDynamicQuery share one cached query object; QueryReset clears it and Load replaces it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeRetentionPolicy' table
	/// </summary>
	/// 
	[Serializable]
	public class DocTypeRetentionPolicy : esDocTypeRetentionPolicy
	{
        // Period types

        public const string baseYear = "Year";
        public const string baseQuarter = "Quarter";
        public const string baseMonth = "Month";
        public const string baseWeek = "Week";
        public const string baseDay = "Day";

        #region PeriodTypes

        #region PeriodTypes

        /// <summary>
        /// A new dictionary is built on every get, so changes a caller makes to it never reach
        /// later calls. Keys are the names of DocTypeRetentionPolicyType members.
        /// </summary>
        public static Dictionary<string, decimal> PeriodTypes
        {
            get
            {
                Dictionary<string, decimal> typeValues =
                    new Dictionary<string, decimal>();

                // The decimal constructor with scale 2 gives 365.25 here. The Quarter and Month
                // entries, at scale 4, are 91.3125 and 30.4375, which are that year value divided
                // by 4 and by 12. They sit beside 7 for Week and 1 for Day.
                typeValues.Add(DocTypeRetentionPolicyType.Year.ToString(), new decimal(36525, 0, 0, false, 2));
                typeValues.Add(DocTypeRetentionPolicyType.Quarter.ToString(), new decimal(913125, 0, 0, false, 4));
                typeValues.Add(DocTypeRetentionPolicyType.Month.ToString(), new decimal(304375, 0, 0, false, 4));
                typeValues.Add(DocTypeRetentionPolicyType.Week.ToString(), new decimal(7));
                typeValues.Add(DocTypeRetentionPolicyType.Day.ToString(), new decimal(1));

                return typeValues;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Maps one of the period constants to its localized plural label. Any other key, including
        /// null, is returned unchanged, so "Fortnight" yields "Fortnight".
        /// </summary>
        public static string PeriodTypePlural(string periodType)
        {
            switch (periodType)
            {
                case DocTypeRetentionPolicy.baseYear: return ResourceFiles.LocalizedResources.SR_Years;
                case DocTypeRetentionPolicy.baseQuarter: return ResourceFiles.LocalizedResources.SR_Quarters;
                case DocTypeRetentionPolicy.baseMonth: return ResourceFiles.LocalizedResources.SR_Months;
                case DocTypeRetentionPolicy.baseWeek: return ResourceFiles.LocalizedResources.SR_Weeks;
                case DocTypeRetentionPolicy.baseDay: return ResourceFiles.LocalizedResources.SR_Days;
                default: return periodType;
            }
        }

        /// <summary>
        /// Each member carries a resource key used to look up its localized display text.
        /// </summary>
        public enum IntervalEnum
        {
            [EnumLocalizationAttribute("SR_DocTypeRetentionPolicy_IntervalEnum_Daily")]
            Daily,
            [EnumLocalizationAttribute("SR_DocTypeRetentionPolicy_IntervalEnum_Weekly")]
            Weekly,
            [EnumLocalizationAttribute("SR_DocTypeRetentionPolicy_IntervalEnum_Monthly")]
            Monthly,
            [EnumLocalizationAttribute("SR_DocTypeRetentionPolicy_IntervalEnum_Quarterly")]
            Quarterly,
            [EnumLocalizationAttribute("SR_DocTypeRetentionPolicy_IntervalEnum_Yearly")]
            Yearly
        }

		#region UpToDocType

        /// <summary>
        /// Kept out of XML serialization; only DocTypeId travels with the serialized entity.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocType
		{
			get
			{
				// Loads only once, and only when DocTypeId is set. While DocTypeId is null nothing
				// is cached, so each get checks again and returns null.
				if(this._UpToDocType == null)
				{
					if (this.DocTypeId != null)
					{
						this._UpToDocType = new DocType();
						// The related entity uses this entity's named connection. It is registered
						// under "UpToDocType" before its query runs, so ApplyPreSaveKeys can later
						// copy its Id back.
						this._UpToDocType.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocType", this._UpToDocType);
						this._UpToDocType.Query.Where(this._UpToDocType.Query.Id == this.DocTypeId);
						this._UpToDocType.Query.Load();
					}
				}

				return this._UpToDocType;
			}
			
			set
			{
				// The previous registration is removed first so a replaced or cleared DocType does
				// not stay attached to this entity's save.
				this.RemovePreSave("UpToDocType");
				
				if(value == null)
				{
					this._UpToDocType = null;
				}
				else
				{
					this._UpToDocType = value;
					this.SetPreSave("UpToDocType", this._UpToDocType);
				}
				
				this.OnPropertyChanged("UpToDocType");
			}
		}
		#endregion


        /// <summary>
        /// Defaults for a new row: disabled, a PeriodBase equal to the Year entry of PeriodTypes
        /// (365.25) with a multiplier of 7, empty description and interval, and processing starting
        /// on day 1 at hour 0.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();

            this.Enabled = false;
            this.PeriodBase = new decimal(36525, 0, 0, false, 2);
            this.PeriodMultiplier = 7;
            this.PeriodDescription = "";
            this.ProcessInterval = "";
            this.ProcessStartDay = 1;
            this.ProcessStartHour = 0;
        }

        /// <summary>
        /// Builds text such as "3 " followed by the localized plural for Year. Only multipliers
        /// above 1 take the plural, so 1, 0 and negative values use the singular. N0 uses the
        /// current culture's group separator, so 1500 becomes "1,500" under en-US. An unknown base
        /// leaves both labels empty, giving just the number and a trailing space.
        /// </summary>
        public static string GetPeriodDescription(string periodBase,
            int periodMultiplier)
        {
            string singular = "";
            string plural = "";
            switch (periodBase)
            {
                case baseYear:
                    singular = ResourceFiles.LocalizedResources.SR_Year;
                    plural = ResourceFiles.LocalizedResources.SR_Years;
                break;

                case baseQuarter:
                    singular = ResourceFiles.LocalizedResources.SR_Quarter;
                    plural = ResourceFiles.LocalizedResources.SR_Quarters;
                break;

                case baseMonth:
                    singular = ResourceFiles.LocalizedResources.SR_Month;
                    plural = ResourceFiles.LocalizedResources.SR_Months;
                break;

                case baseWeek:
                    singular = ResourceFiles.LocalizedResources.SR_Week;
                    plural = ResourceFiles.LocalizedResources.SR_Weeks;
                break;

                case baseDay:
                    singular = ResourceFiles.LocalizedResources.SR_Day;
                    plural = ResourceFiles.LocalizedResources.SR_Days;
                break;
            }

            string description = periodMultiplier.ToString("N0")
                + " ";
            if (periodMultiplier > 1)
            {
                description += plural;
            }
            else
            {
                description += singular;
            }
            return description;
        }

        /// <summary>
        /// Returns the 1-based day within the calendar quarter. For 15 May 2023, DayOfYear is 135
        /// and 1 April is 91, so the result is 1 + 135 - 91 = 45. Both values come from the same
        /// year, so a leap day cancels out.
        /// </summary>
        public int GetDayOfQuarter(DateTime day)
        {
            int dayOfQuarter = 1;

            if (day.Month >= 1 && day.Month <= 3)
            {
                dayOfQuarter = day.DayOfYear;
            }
            else if (day.Month >= 4 && day.Month <= 6)
            {
                dayOfQuarter = 1 + (day.DayOfYear
                    - (new DateTime(day.Year, 4, 1, 0, 0, 0).DayOfYear));
            }
            else if (day.Month >= 7 && day.Month <= 9)
            {
                dayOfQuarter = 1 + (day.DayOfYear
                    - (new DateTime(day.Year, 7, 1, 0, 0, 0).DayOfYear));
            }
            else if (day.Month >= 10 && day.Month <= 12)
            {
                dayOfQuarter = 1 + (day.DayOfYear
                    - (new DateTime(day.Year, 10, 1, 0, 0, 0).DayOfYear));
            }

            return dayOfQuarter;
        }

        /// <summary>
        /// Numbers the days 1 to 7 from Sunday to Saturday. Sunday keeps the initial value 1
        /// because no case names it.
        /// </summary>
        public int GetDayOfWeek(DateTime day)
        {
            int dayOfWeek = 1; // Sunday first day

            switch (day.DayOfWeek)
            {
                case DayOfWeek.Monday: dayOfWeek = 2; break;
                case DayOfWeek.Tuesday: dayOfWeek = 3; break;
                case DayOfWeek.Wednesday: dayOfWeek = 4; break;
                case DayOfWeek.Thursday: dayOfWeek = 5; break;
                case DayOfWeek.Friday: dayOfWeek = 6; break;
                case DayOfWeek.Saturday: dayOfWeek = 7; break;
            }

            return dayOfWeek;
        }

        /// <summary>
        /// Takes the first of the next month at midnight and steps back 24 hours, so the result is
        /// the last day at 00:00 and the input's time of day is dropped. December rolls over to
        /// January of the next year, and any day in February 2024 gives 29 February.
        /// </summary>
        public DateTime GetEndDayOfMonth(DateTime today)
        {
            int firstOfMonthYear = today.Year;
            int firstOfMonthIndex = 1 + today.Month;
            if (today.Month == 12)
            {
                firstOfMonthIndex = 1;
                firstOfMonthYear++;
            }

            return (new DateTime(firstOfMonthYear, firstOfMonthIndex, 1, 0, 0, 0)
                .Subtract(new TimeSpan(24, 0, 0)));
        }

        /// <summary>
        /// The initial 1 April covers January to March. Each later quarter uses the next quarter's
        /// first day, with October to December using 1 January of the following year, and one day
        /// is then subtracted. For example, 10 August gives 30 September at 00:00.
        /// </summary>
        public DateTime GetEndDayOfQuarter(DateTime today)
        {
            DateTime endDayOfQuarter =
                new DateTime(today.Year, 4, 1, 0, 0, 0);

            if (today.Month >= 4 && today.Month <= 6)
            {
                endDayOfQuarter = new DateTime(today.Year, 7, 1, 0, 0, 0);
            }
            else if (today.Month >= 7 && today.Month <= 9)
            {
                endDayOfQuarter = new DateTime(today.Year, 10, 1, 0, 0, 0);
            }
            else if (today.Month >= 10 && today.Month <= 12)
            {
                endDayOfQuarter = new DateTime(today.Year + 1, 1, 1, 0, 0, 0);
            }

            return endDayOfQuarter
                .Subtract(new TimeSpan(24, 0, 0));
        }

        /// <summary>
        /// No hierarchical child properties are exposed; the list is always empty.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            return props;
        }

        /// <summary>
        /// Runs before this row is written. Unless the row is being deleted, a cached DocType
        /// supplies the foreign key, so its current Id replaces DocTypeId.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToDocType != null)
            {
                this.DocTypeId = this._UpToDocType.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        public DocTypeRetentionPolicy() {}

        /// <summary>
        /// Wraps an existing DataRow; the collection uses this constructor for each row it loads.
        /// </summary>
        public DocTypeRetentionPolicy(System.Data.DataRow row) : base(row) {}
		
		protected override IMetadata Meta
		{
			get { return DocTypeRetentionPolicyMetadata.Meta(); }
		}
		
		/// <summary>
		/// Shares the query field with the Query property, so both return the same lazily
		/// initialized object.
		/// </summary>
		protected override esDocTypeRetentionPolicyQuery GetDynamicQuery() 
		{
			if (this.query == null) 
			{
				this.query = new DocTypeRetentionPolicyQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		[System.ComponentModel.Browsable(false)]
		public DocTypeRetentionPolicyQuery Query 
		{
			get 
			{
				if (this.query == null) 
				{
					this.query = new DocTypeRetentionPolicyQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Discards the cached query so the next access to Query builds and initializes a fresh
		/// one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Adopts the caller's query as the cached one and binds it to this entity with InitQuery.
		/// It then loads through Query, which now returns that same object, and returns the success
		/// flag from Load.
		/// </summary>
		public bool Load(DocTypeRetentionPolicyQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Cached related DocType. It is null until loaded or assigned, and ApplyPreSaveKeys reads
		/// it.
		/// </summary>
		private DocType _UpToDocType;
		/// <summary>
		/// Shared by Query, GetDynamicQuery, QueryReset and Load.
		/// </summary>
		private DocTypeRetentionPolicyQuery query;
	}
}
