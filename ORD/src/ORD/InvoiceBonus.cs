/*
 * Holds bonus points earned on an invoice, one row per promotion and product group, and moves them
 * between ORD_INVOICE_BONUS and memory. RetrieveAll reads saved rows, optionally for one invoice.
 * SavePoints writes an invoice header's bonuses inside the caller's transaction. After each row it
 * updates the customer's promotion balance through PRM.BonusBalance, and it stops at the first
 * failure.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;

namespace ORD
{
  public class InvoiceBonus
  {
    private int _idInvoice;
    private Int16 _idInvoiceType;
    private Int32 _idPromotion;
    private Int32 _idCustomer;
    private Int32 _idProductGroup;
    private decimal _mtBonus;
    private decimal _mtBonusBase;


    public int IdInvoice
    {
      get { return _idInvoice; }
      set { _idInvoice = value; }
    }

    public Int16 IdInvoiceType
    {
      get { return _idInvoiceType; }
      set { _idInvoiceType = value; }
    }

    public int IdPromotion
    {
      get { return _idPromotion; }
      set { _idPromotion = value; }
    }

    public int IdCustomer
    {
      get { return _idCustomer; }
      set { _idCustomer = value; }
    }

    public int IdProductGroup
    {
      get { return _idProductGroup; }
      set { _idProductGroup = value; }
    }

    public decimal MtBonus
    {
      get { return _mtBonus; }
      set { _mtBonus = value; }
    }

    public decimal MtBonusBase
    {
      get { return _mtBonusBase; }
      set { _mtBonusBase = value; }
    }

    /// <summary>
    /// A null idInvoice returns every bonus row; a value adds a WHERE clause and a bound parameter.
    /// </summary>
    public static List<InvoiceBonus> RetrieveAll(Int32? idInvoice = null)
    {
      List<InvoiceBonus> _InvoiceBonus = new List<InvoiceBonus>();

      using (SqliteCommand command = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM ORD_INVOICE_BONUS"))
      {
        if (idInvoice.HasValue)
        {
          command.CommandText += " WHERE ID_INVOICE = @ID_INVOICE";
          MobileLibrary.SfaDb.AddInParameter(command, "ID_INVOICE", DbType.Int32, idInvoice);
        }

        using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(command))
        {
          while (reader.Read())
          {
            _InvoiceBonus.Add(new InvoiceBonus(reader));
          }
        }
      }

      return _InvoiceBonus;
    }

    /// <summary>
    /// Maps one reader row; a database null in any of these columns makes Convert throw.
    /// </summary>
    private InvoiceBonus(SqliteDataReader reader)
    {
      _idInvoice = Convert.ToInt32(reader["ID_INVOICE"]);
      _idInvoiceType = Convert.ToInt16(reader["ID_INVOICE_TYPE"]);
      _idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
      _idCustomer = Convert.ToInt32(reader["ID_CUSTOMER"]);
      _idProductGroup = Convert.ToInt32(reader["ID_PRODUCT_GROUP"]);
      _mtBonusBase = Convert.ToDecimal(reader["MT_BONUS_BASE"]);
      _mtBonus = Convert.ToInt32(reader["MT_BONUS"]);
    }

    internal InvoiceBonus()
    {
    }

    /// <summary>
    /// Returns true when every bonus was inserted and its balance updated, and also when the header
    /// has no bonuses. On failure it adds a message to invoiceHeader.Errors and returns false. Rows
    /// already written stay in the transaction, and the commit or rollback is left to the caller.
    /// IdCustomer must have a value, or .Value throws.
    /// </summary>
    public static Boolean SavePoints(InvoiceHeader invoiceHeader, SqliteTransaction transaction)
    {
      bool result = true;
      string command = @"insert into ORD_INVOICE_BONUS (ID_INVOICE, ID_INVOICE_TYPE, ID_PROMOTION, ID_CUSTOMER, ID_PRODUCT_GROUP, MT_BONUS_BASE, MT_BONUS) " +
                           "values (@id_invoice, @id_invoice_type, @id_promotion, @id_customer, @id_product_group, @mt_bonus_base, @mt_bonus)";

      using (SqliteCommand insertCommand = MobileLibrary.SfaDb.GetSqlStringCommand(command))
      {
        // The command is built once and its parameters are reused; only the per-bonus values are
        // reassigned inside the loop.
        MobileLibrary.SfaDb.AddInParameter(insertCommand, "ID_INVOICE", DbType.Int64, invoiceHeader.IdInvoice);
        MobileLibrary.SfaDb.AddInParameter(insertCommand, "ID_INVOICE_TYPE", DbType.Int64, invoiceHeader.IdInvoiceType);
        insertCommand.Parameters.Add(new SqliteParameter("ID_PROMOTION", SqlDbType.Int));
        MobileLibrary.SfaDb.AddInParameter(insertCommand, "ID_CUSTOMER", DbType.Int64, invoiceHeader.IdCustomer);
        insertCommand.Parameters.Add(new SqliteParameter("ID_PRODUCT_GROUP", SqlDbType.Int));
        insertCommand.Parameters.Add(new SqliteParameter("MT_BONUS_BASE", SqlDbType.Decimal));
        insertCommand.Parameters.Add(new SqliteParameter("MT_BONUS", SqlDbType.Int));

        decimal mtBonus = 0;
        foreach (InvoiceBonus invoiceBonus in invoiceHeader.InvoiceBonuses)
        {
          // The bonus is cut toward zero, so 12.7 becomes 12 and -3.4 becomes -3. The same whole
          // number is both stored and used for the balance update.
          mtBonus = invoiceBonus.MtBonus > 0 ? Math.Floor(invoiceBonus.MtBonus) : Math.Ceiling(invoiceBonus.MtBonus);
          insertCommand.Parameters["ID_PROMOTION"].Value = invoiceBonus.IdPromotion;
          insertCommand.Parameters["ID_PRODUCT_GROUP"].Value = invoiceBonus.IdProductGroup;
          insertCommand.Parameters["MT_BONUS_BASE"].Value = invoiceBonus.MtBonusBase;
          insertCommand.Parameters["MT_BONUS"].Value = mtBonus;
          // Exactly one affected row counts as success; any other count stops the loop.
          if (MobileLibrary.SfaDb.ExecuteNonQuery(insertCommand, transaction) == 1)
          {
            // The balance changes by the truncated amount, for example 12 points for a 12.7 bonus.
            result = PRM.BonusBalance.UpdateBalance(invoiceBonus.IdPromotion, invoiceHeader.IdCustomer.Value, mtBonus.ToInt32(), ref transaction);
            if (result == false)
            {
              invoiceHeader.Errors.Add("Puan tablosu güncellenemedi");
              break;
            }
          }
          else
          {
            result = false;
            invoiceHeader.Errors.Add("Bonus puan hesaplanamadı");
            break;
          }
        }
      }
      return result;
    }

  }
}
