/*
 * Builds the customer list for the route search screen. Search turns a day number into one SQLite
 * query, runs it, and maps each row through the private reader constructor into a CustomerSearch
 * holding the channel path, address, visit flag and route sequences. The query unions weekly
 * customers with customers on a longer cycle whose cycle falls on the current week.
 * IsThisCorrectVisitWeek applies the same week test in C# to a loaded object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MobileLibrary;
using Mono.Data.Sqlite;


namespace CUS
{
    /// <summary>
    /// Arama ekranında gösterilecek özet bilgiyle müşterinin ana kaydını ihtiva
    /// eden sınıftır.
    /// </summary>
    [Serializable]
    public class CustomerSearch
    {
        public int? IdCustomer;
        public string DsTitle;
        public string DsSignboard;
        public string DsBarcode;
        public string DsChannel;
        public int? IdPassiveReason;
        public string DsAddress;
        public string DsZipCode;
        public string DsCity;
        public string DsTown;
        public string DsRegion;
        public short MtFrequency;
        public DateTime DtInitial;
        public bool FlVisited;
        public int MtDay;
        public int MtSequence;
        public int MtSeq1;
        public int MtSeq2;
        public int MtSeq3;
        public int MtSeq4;
        public int MtSeq5;
        public int MtSeq6;
        public int MtSeq7;
        public string DsDays;

        /// <summary>
        /// True when the customer is due this week. A frequency of 1 or less is always due.
        /// Otherwise the start date is moved forward to today's weekday, and its gap to today must
        /// be a whole number of 7 × MtFrequency days.
        /// </summary>
        public bool IsThisCorrectVisitWeek
        {
            get
            {
                bool retVal = true;

                if (MtFrequency > 1)
                {
                    DateTime day = DateTime.Today;
                    // Sunday is counted as 7, after the other days.
                    int todayDay = day.DayOfWeek == DayOfWeek.Sunday ? 7 : day.DayOfWeek.ToInt32();
                    int dtInitialDay = DtInitial.DayOfWeek == DayOfWeek.Sunday ? 7 : DtInitial.DayOfWeek.ToInt32();
                    // Adding 7 keeps fark in 0..6. Example: frequency 2, start on a Monday, today
                    // the Wednesday 16 days later. fark is 2, so e is the start-week Wednesday,
                    // farkGun is −14 and −14 % 14 is 0, giving true. One week later farkGun is
                    // −21, the remainder is −7 and the result is false.
                    int fark = (todayDay - dtInitialDay + 7) % 7;
                    DateTime e = this.DtInitial.AddDays(fark);
                    int farkGun = e.Subtract(DateTime.Today).Days;
                    retVal = farkGun % (7 * MtFrequency) == 0;

                }

                return retVal;
            }
        }

        public CustomerSearch()
        {
        }

        private CustomerSearch(SqliteDataReader reader)
        {
            IdCustomer = reader["ID_CUSTOMER"].ToNullable<int>();
            DsTitle = reader["DS_TITLE"].ToString();
            DsSignboard = reader["DS_SIGNBOARD"].ToString();            
            DsBarcode = reader["DS_BARCODE"].ToString();
            // The channel path joins level names with '/', for example "A/B" or "A/B/C/D". Levels
            // 3 and 4 are added only when their ids are not DBNull.
            DsChannel = reader["DS_CHANNEL1"].ToString() + "/" + reader["DS_CHANNEL2"].ToString();
            if (reader["ID_CHANNEL3"] != DBNull.Value)
            {
                DsChannel += "/" + Channel.GetInstance(reader["ID_CHANNEL3"].ToInt32()).DsChannel;
            }
            if (reader["ID_CHANNEL4"] != DBNull.Value)
            {
                DsChannel += "/" + Channel.GetInstance(reader["ID_CHANNEL4"].ToInt32()).DsChannel;
            }
            IdPassiveReason = reader["ID_PASSIVE_REASON"].ToNullable<int>();
            DsAddress = reader["DS_ADDRESS"].ToString();
            DsZipCode = reader["DS_ZIP_CODE"].ToString();
            DsCity = reader["DS_CITY"].ToString();
            DsTown = reader["DS_TOWN"].ToString();
            DsRegion = reader["DS_REGION"].ToString();
            MtFrequency = reader["MT_FREQUENCY"].ToInt16();
            DtInitial = reader["DT_INITIAL"].ToDateTime();
            FlVisited = reader["FL_VISITED"].ToBoolean();
            DsDays = reader["DS_DAYS"].ToString();
            // MtDay is the 1-based position of the first '1' in DS_DAYS. For example, "0010000"
            // gives 3, and MtSequence is read from MT_SEQ3. With no '1', MtDay is 0 and MtSequence
            // stays 0.
            MtDay = reader["DS_DAYS"].ToString().IndexOf("1") + 1;
            if (this.MtDay > 0)
                MtSequence = reader["MT_SEQ" + this.MtDay].ToInt32();

            // Each MT_SEQn field keeps its default of 0 when the column is DBNull.
            if (reader["MT_SEQ1"] != DBNull.Value)
                MtSeq1 = reader["MT_SEQ1"].ToInt32();
            if (reader["MT_SEQ2"] != DBNull.Value)
                MtSeq2 = reader["MT_SEQ2"].ToInt32();
            if (reader["MT_SEQ3"] != DBNull.Value)
                MtSeq3 = reader["MT_SEQ3"].ToInt32();
            if (reader["MT_SEQ4"] != DBNull.Value)
                MtSeq4 = reader["MT_SEQ4"].ToInt32();
            if (reader["MT_SEQ5"] != DBNull.Value)
                MtSeq5 = reader["MT_SEQ5"].ToInt32();
            if (reader["MT_SEQ6"] != DBNull.Value)
                MtSeq6 = reader["MT_SEQ6"].ToInt32();
            if (reader["MT_SEQ7"] != DBNull.Value)
                MtSeq7 = reader["MT_SEQ7"].ToInt32();
        }
        /// <summary>
        /// Arama ekranında gösterilecek özet bilgiyle müşterinin ana kaydını retdeder
        /// </summary>
        /// <param name="dayIndex">1:Pzt, 2:Sal 3:Çar, 4:Per, 5:Cum, 6:Cts, 7:Paz </param>
        /// <returns></returns>
        public static List<CustomerSearch> Search(string dayIndex)
        {
            int dayNumber;
            // Non-numeric input, or a value outside 0..7, falls back to 0, which means no day
            // filter. Rewriting dayIndex from the parsed number means only a digit string is
            // spliced into the SQL below.
            if (!int.TryParse(dayIndex, out dayNumber) || dayNumber < 0 || dayNumber > 7)
                dayNumber = 0;
            dayIndex = dayNumber.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT * FROM ( ");
            sb.Append(" SELECT CUS.* ");
            sb.Append("       ,C1.DS_CHANNEL DS_CHANNEL1 ");
            sb.Append("       ,C2.DS_CHANNEL DS_CHANNEL2 ");
            // FL_VISITED is 1 when any CUS_VISIT row exists for the customer, otherwise 0.
            sb.Append("       ,IFNULL((SELECT 1 FROM CUS_VISIT V WHERE V.ID_CUSTOMER = CUS.ID_CUSTOMER), 0) FL_VISITED ");
            sb.Append("   FROM CUS_CUSTOMER CUS, CUS_CHANNEL C1, CUS_CHANNEL C2 ");
            sb.Append("  WHERE CUS.ID_CHANNEL1 = C1.ID_CHANNEL ");
            sb.Append("    AND CUS.ID_CHANNEL2 = C2.ID_CHANNEL ");
            sb.Append("    AND CUS.DS_DAYS IS NOT NULL ");
            sb.Append("    AND CUS.ID_DEALER IS NOT NULL ");
            // {0} is filled later by string.Format with Utils.SfaAgentId, so the row whose
            // ID_CUSTOMER equals that id is left out.
            sb.Append("    AND CUS.ID_CUSTOMER <> {0} ");
            sb.Append("    AND CUS.MT_FREQUENCY = 1 ");

            if (!dayIndex.Equals("0"))
                sb.Append("    AND SUBSTR( CUS.DS_DAYS," + dayIndex + ",1) <> '0' ");

            sb.Append(" UNION ALL ");
            sb.Append(" SELECT CUS.* ");
            sb.Append("       ,C1.DS_CHANNEL DS_CHANNEL1 ");
            sb.Append("       ,C2.DS_CHANNEL DS_CHANNEL2 ");
            sb.Append("       ,IFNULL((SELECT 1 FROM CUS_VISIT V WHERE V.ID_CUSTOMER = CUS.ID_CUSTOMER), 0) FL_VISITED ");
            sb.Append("   FROM CUS_CUSTOMER CUS, CUS_CHANNEL C1, CUS_CHANNEL C2 ");
            sb.Append("  WHERE CUS.ID_CHANNEL1 = C1.ID_CHANNEL ");
            sb.Append("    AND CUS.ID_CHANNEL2 = C2.ID_CHANNEL ");
            sb.Append("    AND CUS.DS_DAYS IS NOT NULL ");
            sb.Append("    AND CUS.ID_DEALER IS NOT NULL ");
            sb.Append("    AND CUS.ID_CUSTOMER <> {0} ");
            sb.Append("    AND (( ");
            // This repeats the IsThisCorrectVisitWeek rule in SQL, subtracting whole dates as
            // day counts.
            sb.Append("            JULIANDAY(DATE('now')) - JULIANDAY(DATE(CUS.DT_INITIAL, ");
            // STRFTIME('%w') numbers days 0 (Sunday) to 6. The difference plus 7, taken modulo 7,
            // is the number of days to add to DT_INITIAL to reach today's weekday, spliced into a
            // '+N day' DATE modifier.
            sb.Append("            REPLACE('+& day','&', (SELECT (STRFTIME('%w', DATE('now')) - STRFTIME('%w', CUS.DT_INITIAL) + 7) % 7)) ");
            sb.Append("        ))) % (7 * CUS.MT_FREQUENCY)) = 0 ");
            sb.Append("    AND CUS.MT_FREQUENCY > 1 ");

            if (!dayIndex.Equals("0"))
                sb.Append("    AND SUBSTR( CUS.DS_DAYS," + dayIndex + ",1) <> '0' ");

            // The closing parenthesis ends the derived table opened at the start. With no day the
            // list is ordered by title, otherwise by that day's MT_SEQ column.
            if (dayIndex.Equals("0"))
            {
                sb.Append(" ) ORDER BY DS_TITLE ");
            }
            else
            {
                sb.Append(" ) ORDER BY MT_SEQ" + dayIndex);
            }

            List<CustomerSearch> retVal = new List<CustomerSearch>();
            CustomerSearch cs = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(string.Format(sb.ToString(), Utils.SfaAgentId.ToString())))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        cs = new CustomerSearch(reader);
                        retVal.Add(cs);
                    }
                }
            }


            return retVal;
        }
    }
}
