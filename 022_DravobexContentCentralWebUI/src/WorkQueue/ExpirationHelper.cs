using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
	/// <summary>
	/// The expiration block of the work queue actions: fills the view from the work queue
	/// settings and reads the chosen expiration back, enforcing the configured maximum.
	/// </summary>
	public static class ExpirationHelper
	{
		/// <summary>
		/// Shows the interval choices and, when expirations are limited, hides "never expires" and
		/// shows the maximum. A given multiplier and interval preselect that expiration.
		/// </summary>
		public static void AddExpirationBlock(IExpirationView view, int? multiplier = null, WorkQueueIntervalType? interval = null)
		{
			if (view == null)
			{
				return;
			}

			WorkQueueSettings settings = new WorkQueueSettings();
			view.TimeIntervalDataSource = new OnDemandComboBoxEnumDataSource<WorkQueueIntervalType>();
			view.NeverExpiresIsVisible = !settings.LimitExpiration;
			view.MaxExpiresInLabelIsVisible = settings.LimitExpiration;
			if (settings.LimitExpiration)
			{
				view.MaxExpiresInLabelText = "Maximum: " + settings.MaxExpirationMultiplier + " " + settings.MaxExpirationInterval.ToLocalizedString(settings.MaxExpirationMultiplier != 1);
			}

			if (multiplier.HasValue && interval.HasValue)
			{
				view.NeverExpires = false;
				view.TimeMultiplier = multiplier.Value.ToString();
				view.TimeInterval = interval;
			}
			else
			{
				view.NeverExpires = !settings.LimitExpiration;
			}
			view.TimeControlsAreVisible = !view.NeverExpires;
		}

		/// <summary>
		/// Never expires gives null for both. Otherwise the multiplier must be a positive whole
		/// number with an interval, within the configured maximum; anything else throws with a
		/// message for the user.
		/// </summary>
		public static void GetExpiration(IExpirationView view, ref WorkQueueIntervalType? interval, ref int? multiplier)
		{
			WorkQueueSettings settings = new WorkQueueSettings();
			if (view == null || view.NeverExpires)
			{
				if (settings.LimitExpiration)
				{
					throw new Exception("An expiration is required.");
				}
				interval = null;
				multiplier = null;
				return;
			}

			int value;
			if (!int.TryParse(view.TimeMultiplier, out value) || value <= 0)
			{
				throw new Exception("Enter a whole number greater than zero for the expiration.");
			}
			if (!view.TimeInterval.HasValue)
			{
				throw new Exception("Select an expiration interval.");
			}
			if (settings.LimitExpiration
				&& Span(value, view.TimeInterval.Value) > Span(settings.MaxExpirationMultiplier, settings.MaxExpirationInterval))
			{
				throw new Exception("The expiration cannot be longer than " + settings.MaxExpirationMultiplier + " " + settings.MaxExpirationInterval.ToLocalizedString(settings.MaxExpirationMultiplier != 1) + ".");
			}

			interval = view.TimeInterval;
			multiplier = value;
		}

		private static TimeSpan Span(int multiplier, WorkQueueIntervalType interval)
		{
			switch (interval)
			{
				case WorkQueueIntervalType.Minute: return TimeSpan.FromMinutes(multiplier);
				case WorkQueueIntervalType.Hour: return TimeSpan.FromHours(multiplier);
				case WorkQueueIntervalType.Day: return TimeSpan.FromDays(multiplier);
				case WorkQueueIntervalType.Week: return TimeSpan.FromDays(7.0 * multiplier);
				case WorkQueueIntervalType.Month: return TimeSpan.FromDays(30.0 * multiplier);
				default: return TimeSpan.FromDays(365.0 * multiplier);
			}
		}
	}
}
