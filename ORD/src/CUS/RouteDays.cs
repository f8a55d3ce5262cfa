using System.Collections.Generic;

namespace CUS
{
    /// <summary>
    /// Rota günleri için ad ve gün bazında kanal penceresi değeri ihtiva eder.
    /// </summary>
    public class RouteDays
    {
        /// <summary>
        /// Rota gününün adı
        /// </summary>
        public string DayName;
        /// <summary>
        /// Rota gününün channelwindow formatındaki değeri
        /// </summary>
        public byte Value;

        /// <summary>
        /// Günün adını string olarak döndürür
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.DayName;
        }

        /// <summary>
        /// Bütün rota günlerinin listesini döndürür
        /// </summary>
        /// <returns></returns>
        public static List<RouteDays> RetrieveAll()
        {
            // The list is always empty; no route days are added.
            List<RouteDays> retVal = new List<RouteDays>();
            

            return retVal;
        }
    }
}
