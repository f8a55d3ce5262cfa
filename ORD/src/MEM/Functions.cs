/*
 * Saves orders, receipts and audits together with their detail rows, using one SQLite transaction
 * per call. Each method saves the header first, copies the header id onto every detail, and stops
 * at the first detail that fails, adding that detail's errors to the header's Errors list.
 * Exceptions are caught and their message is added to Errors. The finally block commits only when
 * every step succeeded and rolls back otherwise, so details are not committed without their
 * header. The outcome is reported as a bool.
 */
using System;
using System.Collections.Generic;
using MobileLibrary;
using Mono.Data.Sqlite;

namespace MEM
{
    public sealed class Functions
    {
        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private Functions()
        { }

        public static bool OrderSave(OrderHeader orderHeader)
        {
            // The flag starts true, so the header save always runs. Each later step runs only
            // while the flag is still true.
            bool retorno = true;

            using (SqliteTransaction dbTransaction = SfaDb.BeginTransaction())
            {
                try
                {
                    if (retorno)
                        retorno = orderHeader.Save(dbTransaction);

                    if (retorno)
                    {
                        foreach (OrderDetail detail in orderHeader.OrderDetails)
                        {
                            // The id is copied after the header's Save, so each detail receives
                            // whatever IdOrder the header holds at that point.
                            detail.IdOrder = orderHeader.IdOrder;

                            if (!detail.Save(dbTransaction))
                            {
                                retorno = false;
                                orderHeader.Errors.AddRange(detail.Errors);
                                // Later details are not attempted. The rollback in finally then
                                // also undoes the header that was already saved.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    retorno = false;
                    orderHeader.Errors.Add(ex.Message);
                }
                finally
                {
                    // Doing this in finally means the transaction is committed or rolled back on
                    // both the normal path and the exception path, before using disposes it.
                    if (retorno)
                        dbTransaction.Commit();
                    else
                        dbTransaction.Rollback();
                }
            }

            return retorno;
        }

        public static bool ReceiptSave(Receipt receipt)
        {
            bool retorno = true;

            using (SqliteTransaction dbTransaction = SfaDb.BeginTransaction())
            {
                try
                {
                    if (retorno)
                        retorno = receipt.Save(dbTransaction);

                    if (retorno)
                    {
                        foreach (ReceiptDetail detail in receipt.ReceiptDetails)
                        {
                            // If IdReceipt is null, .Value throws. The catch then adds the message
                            // to Errors and the transaction is rolled back.
                            detail.IdReceipt = receipt.IdReceipt.Value;

                            if (!detail.Save(dbTransaction))
                            {
                                retorno = false;
                                receipt.Errors.AddRange(detail.Errors);
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    retorno = false;
                    receipt.Errors.Add(ex.Message);
                }
                finally
                {
                    if (retorno)
                        dbTransaction.Commit();
                    else
                        dbTransaction.Rollback();
                }
            }

            return retorno;
        }

        public static bool AuditSave(Audit audit)
        {
            bool retorno = true;

            using (SqliteTransaction dbTransaction = SfaDb.BeginTransaction())
            {
                try
                {
                    if (retorno)
                        retorno = audit.Save(dbTransaction);

                    if (retorno)
                    {
                        foreach (AuditDetail detail in audit.AuditDetails)
                        {
                            detail.IdAudit = audit.IdAudit;
                            // The comment is passed through Utils.SafeText with the value 100
                            // before being saved. This is done even for details that are skipped
                            // below.
                            detail.DsComment = Utils.SafeText(detail.DsComment, 100);

                            // Invalid details that were never stored (no IdAuditDetail) are
                            // skipped. An invalid detail that already has an id is still saved, so
                            // its Valid = 0 reaches the stored row.
                            if (!detail.Valid && detail.IdAuditDetail == null)
                                continue;

                            if (!detail.Save(dbTransaction))
                            {
                                retorno = false;
                                audit.Errors.AddRange(detail.Errors);
                                break;
                            }
                        }
                    }

                    if (retorno)
                    {
                        // Caso seja uma coleta válida, marca o flag que indica que o cliente já teve alguma verificação de POS.
                        CUS.Customer.MarkAsPosCounted(audit.IdCustomer.Value);
                        // This runs only after the header and all details saved. It clears the
                        // in-memory mandatory flag on the selected customer before the commit. A
                        // null IdCustomer makes .Value throw, which leads to the catch and a
                        // rollback.
                        UIFacade.Visit.SelectedCustomer.FlPosMandatory = false;
                    }
                }
                catch (Exception ex)
                {
                    retorno = false;
                    audit.Errors.Add(ex.Message);
                }
                finally
                {
                    if (retorno)
                        dbTransaction.Commit();
                    else
                        dbTransaction.Rollback();
                }
            }

            return retorno;
        }
    }
}
