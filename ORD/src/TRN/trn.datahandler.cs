/*
 * Converts data between this app's local records and a line-based text format exchanged with a
 * Pocket/Tablet terminal. ProcessData reads incoming "<NAME>" blocks into one reused DataBlock and
 * saves each one whose mapping is known. PrepareData turns pending local orders, invoices,
 * accounting, counts, visits, vehicle kms, surveys, customer balances and audits into "D…"
 * definition lines followed by data lines. UpdateData reads the terminal's reply and marks the
 * acknowledged headers as sent. Progress and errors go to subscribers through the three events,
 * and BaseContext must be set before PrepareData runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using APP;
using VIS = CUS;
using TRAN = ACC;
using MobileLibrary;
using System.Globalization;
using Android.Content;

namespace TRN
{
    /// <summary>
    /// Stateless apart from its event subscribers and BaseContext, so one instance can run
    /// ProcessData, PrepareData and UpdateData in any order; each call works from its argument and
    /// the local store alone.
    /// </summary>
    public class DataProcessor
    {
        /// <summary>
        /// Private backing event that the public DataProcessed accessors add to and remove from;
        /// the protected On… methods invoke the backing events, because a custom-accessor event
        /// can't be invoked directly.
        /// </summary>
        private event EventHandler _DataProcessed;
        /// <summary>
        /// Pocket/Tablet çağırma event
        /// </summary>
        public event EventHandler DataProcessed
        {
            add { _DataProcessed += value; }
            remove { _DataProcessed -= value; }
        }

        private event EventHandler<DataProcessingErrorEventArgs> _DataProcessingError;
        /// <summary>
        /// Data işlemesi sırasında hata olduğu takdirde fırlatılan Event
        /// </summary>
        public event EventHandler<DataProcessingErrorEventArgs> DataProcessingError
        {
            add { _DataProcessingError += value; }
            remove { _DataProcessingError -= value; }
        }

        private event EventHandler<DataProcessingStartEventArgs> _DataProcessStarted;
        /// <summary>
        /// Data işlenmesine başlandığında tetiklenecek event
        /// </summary>
        public event EventHandler<DataProcessingStartEventArgs> DataProcessStarted
        {
            add { _DataProcessStarted += value; }
            remove { _DataProcessStarted -= value; }
        }

        #region "Event Handler"
        /// <summary>
        /// Raised once per ProcessData call, before any progress ticks, so a listener can size a
        /// progress bar from processCount.
        /// </summary>
        protected virtual void OnDataProcessStarted(Int32 processCount)
        {
            // Handlers run synchronously on the calling thread; with no subscriber the call does
            // nothing.
            if(_DataProcessStarted != null)
                _DataProcessStarted(this, new DataProcessingStartEventArgs(processCount));
        }

        /// <summary>
        /// Progress tick. ProcessData raises it once before its loop and once per block header
        /// line, and PrepareData once after each of its nine sections, even when a section writes
        /// nothing.
        /// </summary>
        protected virtual void OnDataProcessed()
        {
            if (_DataProcessed != null)
                _DataProcessed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only reports block save failures from ProcessData; the failing block is skipped and
        /// processing goes on with the next block.
        /// </summary>
        protected virtual void OnDataProcessingError(string errorMessage)
        {
            if (_DataProcessingError != null)
                _DataProcessingError(this, new DataProcessingErrorEventArgs(errorMessage));
        }
        #endregion

        /// <summary>
        /// Passed to Utils.GetAppVersion when PrepareData writes its VER line, so it has to be
        /// assigned before PrepareData is called.
        /// </summary>
        public Context BaseContext { get; set; }

        /// <summary>
        /// Pocket/Tablet'den gelen Raw datayı işlemek için hazırlar
        /// </summary>
        /// <param name="terminalData">Raw Data</param>
        public void ProcessData(String terminalData)
        {
            // Carriage returns are removed first, so both CRLF and LF input split into the same
            // lines and no header keeps a trailing '\r' that would spoil its block name.
            String[] rawBlocks = terminalData.Replace("\r", "").Split('\n');
            String ln = String.Empty;
            DataBlock db = null;
            // Counts header lines only. For "<A>\nx\ny\n<B>\nz" the count is 2, and DataProcessed
            // then fires 3 times: once below and once per header.
            Int32 processCount = new List<String>(rawBlocks).Count(k => k.StartsWith("<"));
            OnDataProcessStarted(processCount);
            OnDataProcessed();

            for (UInt32 i = 0; i < rawBlocks.Length; i++)
            {
                ln = rawBlocks[i];
                if (ln.StartsWith("<"))
                {
                    OnDataProcessed();
                    // The first header creates the single DataBlock used for the whole call;
                    // FlChanged and Culture are set only here and carry over to every later block.
                    if (db == null)
                    {
                        db = new DataBlock();
                        db.FlChanged = false;
                        // A line "<CUS_VISIT>" gives BlockName "CUS_VISIT"; every '<' and '>' in
                        // the line is removed, not just the outer pair.
                        db.BlockName = ln.Replace("<", "").Replace(">", "");
                        db.Culture = CultureInfo.CurrentCulture.Name;
                    }
                    else
                    {
                        // A new header ends the block collected so far, so the previous block is
                        // saved here before its name and data are replaced. PARAMETER blocks are
                        // never saved by this method.
                        if (db.BlockName != "PARAMETER")
                        {
                            try
                            {
                                // Builds the cache key from the block name: the first three
                                // characters, a dot, then the text after the fourth character
                                // passed through ToPascalCase. A block is saved only when that key
                                // is in the mapping cache. A name shorter than four characters
                                // throws here, and the catch below reports it.
                                if (Utils.SfaMappingTableCache.ContainsKey(db.BlockName.Substring(0, 3) + "." + db.BlockName.Substring(4).ToPascalCase()))
                                    db.Save();
                            }
                            catch (Exception ex)
                            {
                                // The error text is the block name, " - ", then the exception
                                // message; the loop carries on.
                                OnDataProcessingError(db.BlockName + " - " + ex.Message);
                            }
                        }
                        // The same DataBlock instance is reused: the name is replaced and its
                        // lines cleared, so data from the previous block never carries into the
                        // next one.
                        db.BlockName = ln.Replace("<", "").Replace(">", "");
                        db.BlockData.Clear();
                    }
                }
                else
                {
                    // Any line that isn't a header, including empty lines from trailing newlines,
                    // is added as a data line of the current block.
                    db.BlockData.Add(ln);
                }
            }

            // Runs after every block has been read, so the parameter cache and the agent password
            // below come from whatever data was stored during this call.
            Parameter.LoadCache();
            Utils.SfaAgentPassword = Parameter.GetInstance("DS_PASSWORD").DsValue;
        }

        /// <summary>
        /// Pocket/Tablet e gönderilecek datayı hazırlar
        /// </summary>
        /// <returns>Hazırlanan RAW Data</returns>
        public String PrepareData()
        {
            // t collects the VER line and the "D…" definition lines and pd the data lines; at the
            // end they are joined as t then pd, so every definition comes before any data.
            StringBuilder t = new StringBuilder();
            StringBuilder pd = new StringBuilder();
            MappingTable tbl;

            #region "Order Header Data"
            Parameter param = Parameter.GetInstance("ID_SEQUENCE");
            // Prefix that makes local ids unique across terminals. With MtValue "12" and DsValue
            // "3" the sequence is "12.3", and order 45 is sent as "12.3-45"; with an empty DsValue
            // it is just "12".
            String sequence = param.MtValue + (param.DsValue.Equals(String.Empty) ? "" : "." + param.DsValue);
            t.Append("VER~" + Utils.GetAppVersion(BaseContext) + "\r\n");
            var orderHeaders = ORD.OrderHeader.RetrieveAll();
            var orderDetails = ORD.OrderDetail.RetrieveAll();
            var orderPromos = ORD.OrderDetailPromo.RetrieveAll();

            Int32 idOrder = 0;
            Int32 idOrderDetail = 0;

            // Definition and data lines for a section are written only when it has header records;
            // details and promos are reached only through their header.
            if (orderHeaders.Any())
            {
                tbl = MappingTable.GetInstance("ORD.OrderHeader");
                // Definition line format: block code, then "~Name,typeCode" pairs, with type codes
                // taken from DataTypes. The local key column and every Vr-prefixed member are left
                // out, because the key goes out as the sequence-prefixed id in the first position.
                t.Append("DORH~IdOrderPocket," + Convert.ToInt32(DataTypes.nvarchar)); //ID_ORDER yerine ID_ORDER_POCKET
                // Column order in this line must match the order of Fields.Values in the data
                // lines below, since values are written by position with no names.
                foreach (var col in tbl.Columns.Where(e => e.DsClassMember != "IdOrder" && !e.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("ORD.OrderDetail");
                // Detail definitions start with the parent id (nvarchar, because it carries the
                // sequence prefix) and the detail's own id (smallint), so both key columns are
                // left out of the mapped list.
                t.Append("DORD~IdOrder," + Convert.ToInt32(DataTypes.nvarchar) + "~IdOrderDetail," + Convert.ToInt32(DataTypes.smallint));
                foreach (var col in tbl.Columns.Where(e => e.DsClassMember != "IdOrderDetail" && e.DsClassMember != "IdOrder" && !e.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("ORD.OrderDetailPromo");
                t.Append("DORP~IdOrderDetail," + Convert.ToInt32(DataTypes.smallint) + "~IdOrderDetailPromo," + Convert.ToInt32(DataTypes.smallint));
                foreach (var col in tbl.Columns.Where(e => e.DsClassMember != "IdOrderDetailPromo" && e.DsClassMember != "IdOrderDetail" && !e.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                t.Append("DOSG~IdOrder," + Convert.ToInt32(DataTypes.smallint) + "~DsSignature" + Convert.ToInt32(DataTypes.nvarchar));
                t.Append("\r\n");


                // Data lines follow the definition layout: "ORH~<sequence>-<IdOrder>", then the
                // remaining field values in Fields order, each after a '~'.
                foreach (var ln in orderHeaders)
                {
                    idOrder = ln.IdOrder.Value;
                    pd.Append("ORH~" + sequence + "-" + ln.IdOrder);

                    foreach (var f in ln.Fields.Values.Where(e => e.Name != "IdOrder" && !e.Name.StartsWith("Vr")))
                        pd.Append("~" + f.Value);
                    pd.Append("\r\n");
                    // A signature line is written only for orders whose VrDsSignature is
                    // non-empty; its text goes out as is, although Vr fields are left out of the
                    // ORH line.
                    if (!String.IsNullOrEmpty(ln.VrDsSignature))
                    {
                        pd.Append("OSG~" + sequence + "-" + ln.IdOrder + "~" + ln.VrDsSignature + "\r\n");
                    }
                    // Details are taken from the full detail list by matching IdOrder, giving the
                    // nesting header, its details, and each detail's promos.
                    foreach (var dt in orderDetails.Where(e => e.IdOrder.Equals(idOrder)))
                    {
                        idOrderDetail = dt.IdOrderDetail.Value;

                        pd.Append("ORD~" + sequence + "-" + ln.IdOrder + "~" + dt.IdOrderDetail);

                        foreach (var f in dt.Fields.Values.Where(e => e.Name != "IdOrder" && e.Name != "IdOrderDetail" && !e.Name.StartsWith("Vr")))
                            pd.Append("~" + f.Value);
                        pd.Append("\r\n");

                        // Promos are matched on IdOrderDetail alone, and their line carries raw
                        // detail and promo ids with no sequence prefix.
                        foreach (var pr in orderPromos.Where(e => e.IdOrderDetail.Equals(idOrderDetail)))
                        {
                            pd.Append("ORP~" + pr.IdOrderDetail + "~" + pr.IdOrderDetailPromo);

                            foreach (var f in pr.Fields.Values.Where(e => e.Name != "IdOrderDetail" && e.Name != "IdOrderDetailPromo" && !e.Name.StartsWith("Vr")))
                                pd.Append("~" + f.Value);
                            pd.Append("\r\n");
                        }
                    }
                }
            }
            orderHeaders = null;
            orderDetails = null;
            orderPromos = null;
            OnDataProcessed();
            #endregion


            #region "Satış Data"

            var invHeaders = ORD.InvoiceHeader.RetrieveAll();
            var invDetails = ORD.InvoiceDetail.RetrieveAll();
            var invDetailPromo = ORD.InvoiceDetailPromo.RetrieveAll();
            var invBonus = ORD.InvoiceBonus.RetrieveAll();
            Int32 idInvoice = 0;
            Int32 idInvoiceDetail = 0;

            if (invHeaders.Count > 0)
            {
                tbl = MappingTable.GetInstance("ORD.InvoiceHeader");
                t.Append("DINH~IdInvoicePocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (var col in tbl.Columns.Where(col => col.DsClassMember != "IdInvoice" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("ORD.InvoiceDetail");
                t.Append("DIND~IdInvoice," + Convert.ToInt32(DataTypes.nvarchar) + "~IdInvoiceDetail," + Convert.ToInt32(DataTypes.smallint));
                foreach (var col in tbl.Columns.Where(col => col.DsClassMember != "IdInvoiceDetail" && col.DsClassMember != "IdInvoice" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("ORD.InvoiceDetailPromo");
                t.Append("DINP~IdInvoiceDetail," + Convert.ToInt32(DataTypes.smallint) + "~IdInvoiceDetailPromo," + Convert.ToInt32(DataTypes.smallint));
                foreach (var col in tbl.Columns.Where(col => col.DsClassMember != "IdInvoiceDetailPromo" && col.DsClassMember != "IdInvoiceDetail" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                // The bonus definition is written with fixed type codes instead of a mapping
                // table: 3 is nvarchar, 1 smallint or integer and 2 numeric, matching DataTypes.
                t.Append("DINB~IdInvoice,3~IdInvoiceType,1~IdCustomer,1~IdPromotion,1~IdProductGroup,1~MtBonusBase,2~MtBonus,1");
                t.Append("\r\n");

                foreach (ORD.InvoiceHeader ih in invHeaders)
                {
                    idInvoice = ih.IdInvoice.Value;
                    pd.Append("INH~" + sequence + "-" + ih.IdInvoice);
                    foreach (CyrivexDbField invField in ih.Fields.Values.Where(e => e.Name != "IdInvoice" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + invField.Value);
                    pd.Append("\r\n");

                    foreach (ORD.InvoiceDetail ind in invDetails.Where(e => e.IdInvoice.Equals(idInvoice)))
                    {
                        idInvoiceDetail = ind.IdInvoiceDetail.Value;
                        pd.Append("IND~" + sequence + "-" + ih.IdInvoice + "~" + ind.IdInvoiceDetail);
                        foreach (CyrivexDbField indField in ind.Fields.Values.Where(e => e.Name != "IdInvoice" && e.Name != "IdInvoiceDetail" && !e.Name.StartsWith("Vr")).ToList())
                            pd.Append("~" + indField.Value);
                        pd.Append("\r\n");
                        foreach (ORD.InvoiceDetailPromo indPromo in invDetailPromo.Where(e => e.IdInvoiceDetail.Equals(idInvoiceDetail)))
                        {
                            pd.Append("INP~" + indPromo.IdInvoiceDetail + "~" + indPromo.IdInvoiceDetailPromo);
                            foreach (CyrivexDbField inpField in indPromo.Fields.Values.Where(e => e.Name != "IdInvoiceDetail" && e.Name != "IdInvoiceDetailPromo" && !e.Name.StartsWith("Vr")).ToList())
                                pd.Append("~" + inpField.Value);
                            pd.Append("\r\n");
                        }
                    }

                    // Bonus lines hang off the invoice header, not off a detail, and are written
                    // after all of that invoice's detail and promo lines.
                    foreach (ORD.InvoiceBonus ib in invBonus.Where(e => e.IdInvoice.Equals(idInvoice)))
                    {
                        // Writes seven values in a fixed order that must match the DINB definition
                        // above; only the invoice id gets the sequence prefix.
                        pd.Append(String.Format("INB~{0}~{1}~{2}~{3}~{4}~{5}~{6}", sequence + "-" + ib.IdInvoice, ib.IdInvoiceType, ib.IdCustomer,
                            ib.IdPromotion, ib.IdProductGroup, ib.MtBonusBase, ib.MtBonus));
                        pd.Append("\r\n");
                    }
                }
            }
            invHeaders = null;
            invDetails = null;
            invDetailPromo = null;
            OnDataProcessed();
            #endregion

            #region "Accounting Data"
            var accTrans = TRAN.Transaction.RetrieveAll();
            var accTransClosures = TRAN.TransactionClosure.RetrieveAll();
            Int32 idTransaction = 0;

            if (accTrans.Any())
            {
                tbl = MappingTable.GetInstance("ACC.Transaction");
                t.Append("DACC~IdTransactionPocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (var col in tbl.Columns.Where(col => col.DsClassMember != "IdTransaction" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");


                tbl = MappingTable.GetInstance("ACC.TransactionClosure");
                // The closure definition is built from separate Append calls, but the result has
                // the same "code~Name,type" layout as the other definitions.
                t.Append("DACX~IdTransactionPocket,");
                t.Append(Convert.ToInt32(DataTypes.nvarchar));
                t.Append("~IdPk,");
                t.Append(Convert.ToInt32(DataTypes.smallint));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdTransaction" && col.DsClassMember != "IdPk" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                foreach (TRAN.Transaction tran in accTrans)
                {
                    idTransaction = tran.IdTransaction.Value;
                    pd.Append("ACC~" + sequence + "-" + tran.IdTransaction);
                    foreach (CyrivexDbField tranField in tran.Fields.Values.Where(e => e.Name != "IdTransaction" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + tranField.Value);
                    pd.Append("\r\n");

                    foreach (TRAN.TransactionClosure trac in accTransClosures.Where(e => e.IdTransaction.Equals(idTransaction)))
                    {
                        pd.Append("ACX~" + sequence + "-" + tran.IdTransaction + "~" + trac.IdPk);
                        foreach (CyrivexDbField c in trac.Fields.Values.Where(e => e.Name != "IdTransaction" && e.Name != "IdPk" && !e.Name.StartsWith("Vr")).ToList())
                            pd.Append("~" + c.Value);

                        // The '~' is always written, so a closure with no IdInvoicePocket still
                        // ends in an empty last field and keeps the same field count; otherwise
                        // the invoice reference gets the sequence prefix like the INH ids.
                        pd.Append("~");
                        if (trac.IdInvoicePocket != null)
                            pd.Append(sequence + "-" + trac.IdInvoicePocket);

                        pd.Append("\r\n");
                    }
                }
            }
            accTrans = null;
            accTransClosures = null;
            OnDataProcessed();
            #endregion

            #region "Stock Count Data"
            var scs = STO.Counting.RetrieveAll();
            var scd = STO.CountingDetail.RetrieveAll();
            Int32 idCounting = 0;
            // Stock counting follows the same header/detail pattern, with details matched on
            // IdCounting.
            if (scs.Count > 0)
            {
                tbl = MappingTable.GetInstance("STO.Counting");
                t.Append("DSCH~IdCountingPocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdCounting" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("STO.CountingDetail");
                t.Append("DSCD~IdCounting," + Convert.ToInt32(DataTypes.nvarchar) + "~IdCountingDetail," + Convert.ToInt32(DataTypes.smallint));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdCountingDetail" && col.DsClassMember != "IdCounting" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                foreach (STO.Counting sc in scs)
                {
                    idCounting = sc.IdCounting.Value;
                    pd.Append("SCH~" + sequence + "-" + sc.IdCounting);
                    foreach (CyrivexDbField scField in sc.Fields.Values.Where(e => e.Name != "IdCounting" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + scField.Value);

                    pd.Append("\r\n");

                    foreach (STO.CountingDetail scDet in scd.Where(e => e.IdCounting.Equals(idCounting)))
                    {
                        pd.Append("SCD~" + sequence + "-" + sc.IdCounting + "~" + scDet.IdCountingDetail);
                        foreach (CyrivexDbField scdField in scDet.Fields.Values.Where(e => e.Name != "IdCounting" && e.Name != "IdCountingDetail" && !e.Name.StartsWith("Vr")).ToList())
                            pd.Append("~" + scdField.Value);

                        pd.Append("\r\n");
                    }
                }
            }
            scs = null;
            scd = null;
            OnDataProcessed();
            #endregion

            #region "Visit Data"
            var visits = VIS.Visit.RetrieveAll();
            var vsDetail = HHT.VisitDetail.RetrieveAll();
            Int32 idVisit = 0;
            if (visits.Count > 0)
            {
                tbl = MappingTable.GetInstance("CUS.Visit");
                t.Append("DVIS~IdVisitPocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdVisit" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("HHT.VisitDetail");
                t.Append("DVID~IdVisit," + Convert.ToInt32(DataTypes.nvarchar) + "~IdVisitDetail," + Convert.ToInt32(DataTypes.smallint));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdVisitDetail" && col.DsClassMember != "IdVisit" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                foreach (VIS.Visit vs in visits)
                {
                    idVisit = vs.IdVisit.Value;
                    pd.Append("VIS~" + sequence + "-" + vs.IdVisit);
                    foreach (CyrivexDbField vsField in vs.Fields.Values.Where(e => e.Name != "IdVisit" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + vsField.Value);

                    pd.Append("\r\n");

                    foreach (HHT.VisitDetail vsDet in vsDetail.Where(e => e.IdVisit.Equals(idVisit)))
                    {
                        // The visit id is taken from the detail; the filter above makes it equal
                        // to the header's IdVisit.
                        pd.Append("VID~" + sequence + "-" + vsDet.IdVisit + "~" + vsDet.IdVisitDetail);
                        foreach (CyrivexDbField vsdField in vsDet.Fields.Values.Where(e => e.Name != "IdVisit" && e.Name != "IdVisitDetail" && !e.Name.StartsWith("Vr")).ToList())
                            pd.Append("~" + vsdField.Value);

                        pd.Append("\r\n");
                    }
                }
            }
            visits = null;
            vsDetail = null;

            OnDataProcessed();

            #endregion

            #region "Vehicle Km Data"
            var vehicleKms = VIS.VehicleKm.RetrieveAll();
            // Vehicle km and survey records are flat: one definition and one line per record, with
            // no detail level.
            if (vehicleKms.Count > 0)
            {
                tbl = MappingTable.GetInstance("CUS.VehicleKm");
                t.Append("DVHC~IdVehiclePocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdVehicleKm" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                foreach (VIS.VehicleKm vk in vehicleKms)
                {
                    pd.Append("VHC~" + sequence + "-" + vk.IdVehicleKm);
                    foreach (CyrivexDbField vkField in vk.Fields.Values.Where(e => e.Name != "IdVehicleKm" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + vkField.Value);

                    pd.Append("\r\n");
                }
            }
            vehicleKms = null;
            OnDataProcessed();
            #endregion

            #region "Survey Data"
            var surveys = SUR.SurveyData.RetrieveAll();
            if (surveys.Count > 0)
            {
                tbl = MappingTable.GetInstance("SUR.SurveyData");
                t.Append("DSUR~IdSurveyPocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdSurveyData" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                foreach (SUR.SurveyData sur in surveys)
                {
                    pd.Append("SUR~" + sequence + "-" + sur.IdSurveyData);
                    foreach (CyrivexDbField surField in sur.Fields.Values.Where(e => e.Name != "IdSurveyData" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + surField.Value);

                    pd.Append("\r\n");
                }
            }
            surveys = null;
            OnDataProcessed();

            #endregion

            #region "CustomerStockBalance Data"
            var custStockBalances = STO.CustomerBalance.RetrieveAll();
            var custStockBalDet = STO.CustomerBalanceDetail.RetrieveAll();
            Int32 idCustomerStockBalance = 0;
            if (custStockBalances.Any())
            {
                tbl = MappingTable.GetInstance("STO.CustomerBalance");
                t.Append("DSCB~IdCustomerBalancePocket," + Convert.ToInt32(DataTypes.nvarchar));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdCustomerBalance" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("STO.CustomerBalanceDetail");
                t.Append("DSBD~IdCustomerBalance," + Convert.ToInt32(DataTypes.nvarchar) + "~IdCustomerBalanceDetail," + Convert.ToInt32(DataTypes.smallint));
                foreach (MappingColumn col in tbl.Columns.Where(col => col.DsClassMember != "IdCustomerBalanceDetail" && col.DsClassMember != "IdCustomerBalance" && !col.DsClassMember.StartsWith("Vr")))
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                foreach (STO.CustomerBalance custBalance in custStockBalances)
                {
                    idCustomerStockBalance = custBalance.IdCustomerBalance.Value;
                    pd.Append("SCB~" + sequence + "-" + custBalance.IdCustomerBalance);
                    foreach (CyrivexDbField scField in custBalance.Fields.Values.Where(e => e.Name != "IdCustomerBalance" && !e.Name.StartsWith("Vr")).ToList())
                        pd.Append("~" + scField.Value);

                    pd.Append("\r\n");

                    // Only details with Valid set are written, and these lines keep Vr-prefixed
                    // fields, unlike the other sections.
                    foreach (STO.CustomerBalanceDetail scDet in custStockBalDet.Where(e => e.Valid && e.IdCustomerBalance.Equals(idCustomerStockBalance)))
                    {
                        pd.Append("SBD~" + sequence + "-" + scDet.IdCustomerBalance + "~" + scDet.IdCustomerBalanceDetail);
                        foreach (CyrivexDbField scdField in scDet.Fields.Values.Where(e => e.Name != "IdCustomerBalance" && e.Name != "IdCustomerBalanceDetail").ToList())
                            pd.Append("~" + scdField.Value);

                        pd.Append("\r\n");
                    }
                }
            }
            custStockBalances = null;
            custStockBalDet = null;
            OnDataProcessed();
            #endregion

            #region "Market Research Result Data"
            var audits = MEM.Audit.RetrieveAll();
            var auditDets = MEM.AuditDetail.RetrieveAll();
            Int32 idAudit;

            if (audits.Any())
            {
                tbl = MappingTable.GetInstance("MEM.Audit");
                // Type codes here come from Extension.ToInt32 instead of Convert.ToInt32; the Vr
                // test uses an ordinal comparison.
                t.Append("DMAH~IdAuditPocket," + Extension.ToInt32(DataTypes.nvarchar));
                foreach (MappingColumn col in tbl.Columns.Where(e => e.DsClassMember != "IdAudit" && !e.DsClassMember.StartsWith("Vr", StringComparison.Ordinal)).ToList())
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");

                tbl = MappingTable.GetInstance("MEM.AuditDetail");
                t.Append("DMAD~IdAudit," + Extension.ToInt32(DataTypes.nvarchar) + "~IdAuditDetail," + Extension.ToInt32(DataTypes.smallint));
                foreach (MappingColumn col in tbl.Columns.Where(e => e.DsClassMember != "IdAuditDetail" && e.DsClassMember != "IdAudit" && !e.DsClassMember.StartsWith("Vr", StringComparison.Ordinal)).ToList())
                    t.Append("~" + col.DsClassMember + "," + ConvertEnumNameToValue(col.DsDbType));
                t.Append("\r\n");


                foreach (var arh in audits)
                {
                    idAudit = arh.IdAudit.Value;
                    pd.Append("MAH~" + sequence + "-" + arh.IdAudit.Value);

                    // Fields is enumerated here as key/value pairs, so the filter and the output
                    // read the field from Value.
                    foreach (var f in arh.Fields.Where(e => e.Value.Name != "IdAudit" && !e.Value.Name.StartsWith("Vr", StringComparison.Ordinal)).ToList())
                        pd.Append("~" + f.Value.Value);
                    pd.Append("\r\n");

                    foreach (var ard in auditDets.Where(e => e.IdAudit.Equals(idAudit)).ToList())
                    {
                        pd.Append("MAD~" + sequence + "-" + arh.IdAudit.Value + "~" + ard.IdAuditDetail.Value);
                        foreach (var f in ard.Fields.Where(e => e.Value.Name != "IdAudit" && e.Value.Name != "IdAuditDetail" && !e.Value.Name.StartsWith("Vr", StringComparison.Ordinal)).ToList())
                            pd.Append("~" + f.Value.Value);
                        pd.Append("\r\n");
                    }
                }
            }
            audits = null;
            auditDets = null;
            OnDataProcessed();
            #endregion

            // With no data line the result is empty even though t already holds the VER line and
            // possibly definitions, so callers can treat "" as nothing to send.
            if (pd.Length > 0)
                return t.ToString() + pd.ToString();

            return String.Empty;
        }

        /// <summary>
        /// Pocket/Tablet'den gelen Onaylama datalarını update eder
        /// </summary>
        /// <param name="UpdateList"></param>
        public void UpdateData(String UpdateList)
        {
            // Splits on '\n' only; a '\r' from CRLF input stays at the end of each line's last
            // field.
            String[] rl = UpdateList.Split('\n');
            String id = String.Empty;

            //Sipariş Header güncelle
            foreach (String s in rl.Where(k => k.StartsWith("OR")))
            {
                // Every matching line needs at least three '~' fields, otherwise the index into
                // the split array throws and the remaining groups are not marked.
                if (s.Split('~')[1] == "1")
                    id += "," + s.Split('~')[2];
            }
            if (id != String.Empty)
            {
                // Substring(1) drops the leading comma, giving "45,46". id is reset after each
                // call so that the next group's ids start a fresh list.
                DataBlock.MarkAsSent("ORD_ORDER_HEADER", "ID_ORDER", id.Substring(1));
                id = String.Empty;
            }

            // The "IN" prefix also matches lines such as IND, INP and INB, so their ids join the
            // invoice list when status is "1".
            foreach (String s in rl.Where(k => k.StartsWith("IN")))
            {
                if (s.Split('~')[1] == "1")
                    id += "," + s.Split('~')[2];
            }
            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("ORD_INVOICE_HEADER", "ID_INVOICE", id.Substring(1));
                id = String.Empty;
            }

            foreach (String s in rl.Where(k => k.StartsWith("ACC")))
            {
                if (s.Split('~')[1] == "1")
                    id += "," + s.Split('~')[2];
            }
            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("ACC_TRANSACTION", "ID_TRANSACTION", id.Substring(1));
                id = String.Empty;
            }


            // From here on the second field is not checked: every line with the prefix puts its
            // third field into the list.
            foreach (String s in rl.Where(k => k.StartsWith("SCH")))
                id += "," + s.Split('~')[2];

            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("STO_COUNTING", "ID_COUNTING", id.Substring(1));
                id = String.Empty;
            }

            foreach (String s in rl.Where(k => k.StartsWith("VIS")))
                id += "," + s.Split('~')[2];

            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("CUS_VISIT", "ID_VISIT", id.Substring(1));
                id = String.Empty;
            }


            foreach (String s in rl.Where(k => k.StartsWith("VHC")))
                id += "," + s.Split('~')[2];

            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("CUS_VEHICLE_KM", "ID_VEHICLE_KM", id.Substring(1));
                id = String.Empty;
            }


            foreach (String s in rl.Where(k => k.StartsWith("SUR")))
                id += "," + s.Split('~')[2];

            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("SUR_SURVEY_DATA", "ID_SURVEY_DATA", id.Substring(1));
                id = String.Empty;
            }


            foreach (String s in rl.Where(k => k.StartsWith("SCB")))
                id += "," + s.Split('~')[2];

            if (id != String.Empty)
            {
                DataBlock.MarkAsSent("STO_CUSTOMER_BALANCE", "ID_CUSTOMER_BALANCE", id.Substring(1));
                id = String.Empty;
            }

        }

        /// <summary>
        /// Maps a database type name to a DataTypes code. Any size suffix is removed first, so
        /// "nvarchar(50)" becomes "nvarchar" and gives 3.
        /// </summary>
        private Int32 ConvertEnumNameToValue(String value)
        {
            if (value.Contains("("))
                value = value.Left(value.IndexOf("("));

            // "int" is not a member name, so it is mapped here to the smallint code 1; every other
            // name must match a member for Enum.Parse to succeed.
            if (value == "int")
                return Convert.ToInt32(DataTypes.smallint);
            else
                return Convert.ToInt32(Enum.Parse(typeof(DataTypes), value));
        }

        /// <summary>
        /// Names that share a value are aliases with the same wire code, e.g. smallint and integer
        /// both give 1 and nvarchar, nchar and text all give 3, so parsing any alias yields the
        /// shared number.
        /// </summary>
        private enum DataTypes
        {
            smallint = 1,
            integer = 1,
            numeric = 2,
            nvarchar = 3,
            nchar = 3,
            text = 3,
            datetime = 4
        }
    }
}
