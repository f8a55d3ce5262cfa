/*
 * Maps rows of the SQLite table HHT_VISIT_DETAIL to objects whose typed properties read and write
 * named values through the base class indexer. Instances come only from the static methods.
 * RetrieveAll and the unfinished-visit lookups build one object per row read from a reader, while
 * GetInstance either loads a record by id or starts an empty one. An unfinished visit is one with
 * a start time and no end time, the same test that Continues applies to a single object.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;

using Mono.Data;
using Mono.Data.Sqlite;

using System.Collections.Generic;

using MobileLibrary;


namespace HHT
{
	//HHT_VISIT_DETAIL
	public class VisitDetail : CyrivexDbObject
	{
		public int? IdVisitDetail { get { return this["IdVisitDetail"].ToNullable<int>(); } set { this["IdVisitDetail"] = value; } }
		public int? IdVisit { get { return this["IdVisit"].ToNullable<int>(); } set { this["IdVisit"] = value; } }
		public DateTime? DtVisitStart { get { return this["DtVisitStart"].ToNullable<DateTime>(); } set { this["DtVisitStart"] = value; } }
		public DateTime? DtVisitEnd { get { return this["DtVisitEnd"].ToNullable<DateTime>(); } set { this["DtVisitEnd"] = value; } }
		public string DsLatitude { get { return this["DsLatitude"].ToString(); } set { this["DsLatitude"] = value; } }
		public string DsLongitude { get { return this["DsLongitude"].ToString(); } set { this["DsLongitude"] = value; } }
		public int? IdBarcodeReason { get { return this["IdBarcodeReason"].ToNullable<int>(); } set { this["IdBarcodeReason"] = value; } }
		
		/// <summary>
		/// Runs a full-table select and wraps every row; returns an empty list when the table has
		/// no rows.
		/// </summary>
		public static List<VisitDetail> RetrieveAll()
		{
			List<VisitDetail> vd = new List<VisitDetail>();
			using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("SELECT * FROM HHT_VISIT_DETAIL"))
			{
				using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand))
				{
					while (reader.Read())
					{
						vd.Add(new VisitDetail(reader));
					}
				}
			}
			return vd;
		}
		
		/// <summary>
		/// With an id the record is loaded through GetIt; with null it is initialized with no row
		/// data.
		/// </summary>
		public static VisitDetail GetInstance(int? idVisitDetail = null)
		{
			return new VisitDetail(idVisitDetail);
		}
		
		private VisitDetail(SqliteDataReader reader)
		{
			Initialize(reader);
		}
		
		private VisitDetail(int? idVisitDetail)
		{
			if (idVisitDetail != null)
			{
				GetIt(idVisitDetail);
			}
			else
			{
				Initialize(null);
			}
		}
		
		/// <summary>
		/// Returns null when no open visit for the given visit id is read.
		/// </summary>
		public static VisitDetail RetrieveUnfinishedVisit_Deprecated(int idVisit)
		{
			VisitDetail unfinishedVisitDetail = null;
			
			string sqlcmd = @"select * from HHT_VISIT_DETAIL where DT_VISIT_START is not null and DT_VISIT_END is null and ID_VISIT=@id_visit";
			using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand(sqlcmd))
			{
				SfaDb.AddInParameter(dbCommand, "ID_VISIT", DbType.Int32, idVisit);
				using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand))
				{
					if (reader.Read())
					{
						unfinishedVisitDetail = new VisitDetail(reader);
					}
				}
			}
			return unfinishedVisitDetail;
		}
		
		/// <summary>
		/// Reads only the first matching row; with no ORDER BY, which of several open visits comes
		/// first is not fixed. Never returns null: with no match it returns a fresh empty instance,
		/// so callers should test Continues rather than null.
		/// </summary>
		public static VisitDetail RetrieveUnfinishedVisit()
		{
			VisitDetail unfinishedVisitDetail = null;
			
			string sqlcmd = @"select * from HHT_VISIT_DETAIL where DT_VISIT_START is not null and DT_VISIT_END is null";
			using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand(sqlcmd))
			{
				using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand))
				{
					if (reader.Read())
					{
						unfinishedVisitDetail = new VisitDetail(reader);
					}
					else
					{
						unfinishedVisitDetail = VisitDetail.GetInstance(null);
					}
				}
			}
			return unfinishedVisitDetail;
		}
		
		/// <summary>
		/// True only when the visit has a start time and no end time, matching the filter used by
		/// the unfinished-visit queries.
		/// </summary>
		public bool Continues
		{
			get { return this.DtVisitStart != null && this.DtVisitEnd == null; }
		}
	}
}
