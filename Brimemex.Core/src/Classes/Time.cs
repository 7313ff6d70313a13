/*
 * Turns a past date into a short wording relative to now, such as "A minute ago" or "3 Days ago".
 * The absolute gap in seconds is checked against ascending thresholds, and the first band that
 * fits picks the wording; if anything throws, the plain short date is returned instead.
 */
using System;

namespace Brimemex.Core.Classes
{
    public static class Time
    {
        public static string GetRelativeTimeStamp(DateTime theDate)
        {
            string myReturn;
            DateTime myNow;
            TimeSpan diff;
            double delta;
            try
            {
                //calculate the difference between the dates in SECONDS
                myNow = DateTime.Now;
                diff = new TimeSpan(myNow.Ticks - theDate.Ticks);
                // The gap is made absolute, so only its size selects the band, and the thresholds
                // below are all in seconds.
                delta = Math.Abs(diff.TotalSeconds);

                if (delta < 0)
                {
                    return "Recently";
                }

                if (delta < 60)
                {
                    return (diff.Seconds == 1) ? "One second ago" : Math.Abs(diff.Seconds) + " Seconds ago";
                }

                if (delta < 120)
                {
                    return "A minute ago";
                }

                if (delta < 2700)
                {
                    //45 * 60
                    return Math.Abs(diff.Minutes) + " Minutes ago";
                }

                if (delta < 3600)
                {
                    //60 * 60
                    return "An hour ago";
                }

                // Between 45 minutes and one day the text shows hours and zero-padded minutes,
                // e.g. a 5400-second gap gives Hours 1 and Minutes 30, so "1:30 Hours ago"; 3000
                // seconds falls in the band above and reads "An hour ago".
                if (delta < 86400)
                {
                    // 24 * 60 * 60
                    return string.Format("{0}:{1:D2} Hours ago", diff.Hours, diff.Minutes);
                }

                if (delta < 172800)
                {
                    //48 * 60 * 60
                    return "Yesterday";
                }

                if (delta < 2592000)
                {
                    //30 * 24 * 60 * 60
                    return diff.Days + " Days ago";
                }

                // Months use 30-day blocks, so 75 days gives floor(75 / 30) = 2, "2 Months ago",
                // and 30 to 59 days read "One month ago".
                if (delta < 31_104_000)
                {
                    //12 * 30 * 24 * 60 * 60
                    int months = Convert.ToInt32(Math.Floor((double)diff.Days / 30));
                    return months <= 1 ? "One month ago" : months + " Months ago";
                }

                // This band starts at 360 days but divides by 365, so 360 to 729 days all yield 0
                // or 1 and read "one year ago"; 800 days gives 2.
                int years = Convert.ToInt32(Math.Floor((double)diff.Days / 365));
                return years <= 1 ? "one year ago" : years + " years ago";
            }
            catch (Exception)
            {
                // Any exception while measuring or formatting falls back to the date's short date
                // string in the current culture.
                myReturn = theDate.ToShortDateString();
            }

            return myReturn;
        }
    }
}
