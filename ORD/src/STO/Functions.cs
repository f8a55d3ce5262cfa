/*
 * Applies stock movements and saves counting and customer-balance records to the local SQLite
 * database. BalanceUpdate walks a stock transaction's details, updates each product's small unit
 * by the signed quantity and derives the other units' stock from it, writing each unit through
 * UpdateVehicleStock in the caller's transaction. CountingSave and CustomerBalanceSave each open
 * their own transaction, save a header and then its details, and commit only if every save
 * succeeded. Failures come back as false plus messages in the owning object's Errors list.
 */
using MobileLibrary;
using PRD;
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace STO
{
    public class Functions
    {
        /// <summary>
        /// Transaction.Valid sets the direction: true adds quantities, false subtracts them. The
        /// result is false after a zero multiplier, a shortage while FL_ALLOW_NEGATIVE_STOCK is not
        /// 1, a failed unit write or an exception.
        /// </summary>
        public static bool BalanceUpdate(Transaction stoTransaction, SqliteTransaction transaction = null)
        {
            bool valid = true;
            bool stockCheck = false;
            bool allowNegativeStock = (APP.Parameter.GetInstance("FL_ALLOW_NEGATIVE_STOCK").MtValue == 1);

            // Small-unit stock after the movement; the product's other units divide it by their
            // own multiplier.
            decimal baseStock = 0;

            try
            {
                for (int p = 0; p <= stoTransaction.Details.Count - 1; p++)
                {
                    TransactionDetail detail = stoTransaction.Details[p];

                    // Sorting descending on FlSmallUnit puts the small unit first, so baseStock is
                    // set before any other unit is recalculated from it.
                    List<ProductUnit> units = PRD.ProductUnit.RetrieveAll(detail.IdProduct, transaction).OrderByDescending(e => e.FlSmallUnit).ToList();

                    for (int c = 0; c <= units.Count - 1; c++)
                    {
                        ProductUnit unit = null;
                        unit = units[c];

                        if (unit.MtMultiplier == 0)
                        {
                            valid = false;
                            stoTransaction.Errors.Add("Birim çevrim hatası (" + detail.DsProduct + ")");
                            // Skips this product's remaining units; the outer loop still goes on
                            // to the next detail.
                            break;
                        }
                        else
                        {
                            if (unit.FlSmallUnit == true)
                            {
                                if (detail.IdStockType == StockTypes.Normal)
                                {
                                    // Example: MtQuantitySmall 12, multiplier 1 and stock 5 give
                                    // 17 when Valid is true, and -7 when it is false, which is
                                    // flagged below.
                                    unit.MtStock = unit.MtStock + (Math.Round((detail.MtQuantitySmall / unit.MtMultiplier), 3)) * (stoTransaction.Valid == true ? +1 : -1);
                                    baseStock = unit.MtStock;
                                    // Only a negative movement (quantity with the transaction's
                                    // sign applied) that leaves stock below zero counts as a
                                    // shortage; a stock that was already negative is not
                                    // flagged by a positive movement.
                                    stockCheck = (detail.MtQuantitySmall * (stoTransaction.Valid == true ? +1 : -1) < 0 && unit.MtStock < 0);
                                }
                                else if (detail.IdStockType == StockTypes.Discarded)
                                {
                                    unit.MtStockDiscarded = unit.MtStockDiscarded + (Math.Round((detail.MtQuantitySmall / unit.MtMultiplier), 3)) * (stoTransaction.Valid == true ? +1 : -1);
                                    baseStock = unit.MtStockDiscarded;
                                    stockCheck = (detail.MtQuantitySmall * (stoTransaction.Valid == true ? +1 : -1) < 0 && unit.MtStockDiscarded < 0);
                                }
                            }
                            else
                            {
                                if (detail.IdStockType == StockTypes.Normal)
                                {
                                    // Example: baseStock 10 and multiplier 12 give 0.833. These
                                    // units reuse the stockCheck computed for the small unit.
                                    unit.MtStock = Math.Round((baseStock / unit.MtMultiplier), 3);
                                }
                                else if (detail.IdStockType == StockTypes.Discarded)
                                {
                                    unit.MtStockDiscarded = Math.Round((baseStock / unit.MtMultiplier), 3);
                                }
                            }

                            // The unit's in-memory stock has already changed here; breaking only
                            // skips writing it.
                            if (stockCheck == true && allowNegativeStock == false)//Stok Kontrol
                            {
                                valid = false;
                                stoTransaction.Errors.Add("Yetersiz stok (" + detail.DsProduct + ")");
                                break;
                            }

                            // Once valid is false, no later unit in this or any following detail
                            // is written.
                            if (valid == true && unit.UpdateVehicleStock(transaction) == false)
                            {
                                valid = false;
                                foreach (string a in unit.Errors)
                                {
                                    stoTransaction.Errors.Add(a);
                                    // Only the first of the unit's messages is copied.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception stops all remaining details.
                valid = false;
                stoTransaction.Errors.Add(exc.Message);
            }

            return valid;
        }

        /// <summary>
        /// Saves the header and then each detail in one new transaction; the finally block commits
        /// only when nothing failed, so a failed detail also undoes the header and earlier details.
        /// </summary>
        public static bool CountingSave(Counting counting)
        {
            bool ok = true;

            using (SqliteTransaction sqliteTransaction = MobileLibrary.SfaDb.BeginTransaction())
            {
                try
                {
                    if (counting.Save(sqliteTransaction) == false)
                    {
                        ok = false;
                    }

                    if (ok == true)
                    {
                        foreach (CountingDetail detail in counting.Details)
                        {
                            // Set after the header save so each detail carries the header's id as
                            // it stands after saving.
                            detail.IdCounting = counting.IdCounting;

                            if (detail.Save(sqliteTransaction) == false)
                            {
                                ok = false;
                                counting.Errors.AddRange(detail.Errors);
                                break;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    ok = false;
                    counting.Errors.Add(exc.Message);
                }
                finally
                {
                    if (ok == true)
                    {
                        sqliteTransaction.Commit();
                    }
                    else
                    {
                        sqliteTransaction.Rollback();
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Same commit-or-rollback pattern as CountingSave, but a detail is saved only if it is
        /// Valid or already has an IdCustomerBalanceDetail, so a new detail that is not Valid is
        /// skipped.
        /// </summary>
        public static bool CustomerBalanceSave(CustomerBalance customerBalance)
        {
            bool ok = true;

            using (SqliteTransaction sqliteTransaction = MobileLibrary.SfaDb.BeginTransaction())
            {
                try
                {
                    if (customerBalance.Save(sqliteTransaction) == false)
                    {
                        ok = false;
                    }

                    if (ok == true)
                    {
                        foreach (CustomerBalanceDetail detail in customerBalance.Details.Where(d => d.Valid == true || d.IdCustomerBalanceDetail != null).ToList())
                        {
                            detail.IdCustomerBalance = customerBalance.IdCustomerBalance;

                            if (detail.Save(sqliteTransaction) == false)
                            {
                                ok = false;
                                customerBalance.Errors.AddRange(detail.Errors);
                                break;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    ok = false;
                    customerBalance.Errors.Add(exc.Message);
                }
                finally
                {
                    if (ok == true)
                    {
                        sqliteTransaction.Commit();
                    }
                    else
                    {
                        sqliteTransaction.Rollback();
                    }
                }
            }

            return ok;
        }
    }
}
