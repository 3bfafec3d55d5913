namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Unit of a work queue expiration; the name is stored in WorkQueueDocument.ExpirationInterval
    /// and WorkQueueDocument.WorkQueueIntervalTypeInMinutes gives its length.
    /// </summary>
    public enum WorkQueueIntervalType
    {
        [EnumLocalization("SR_WorkQueueIntervalType_Minute", "SR_WorkQueueIntervalType_MinutePlural")]
        Minute,
        [EnumLocalization("SR_WorkQueueIntervalType_Hour", "SR_WorkQueueIntervalType_HourPlural")]
        Hour,
        [EnumLocalization("SR_WorkQueueIntervalType_Day", "SR_WorkQueueIntervalType_DayPlural")]
        Day,
        [EnumLocalization("SR_WorkQueueIntervalType_Week", "SR_WorkQueueIntervalType_WeekPlural")]
        Week,
        [EnumLocalization("SR_WorkQueueIntervalType_Month", "SR_WorkQueueIntervalType_MonthPlural")]
        Month,
        [EnumLocalization("SR_WorkQueueIntervalType_Year", "SR_WorkQueueIntervalType_YearPlural")]
        Year
    }
}
