/*
 * Saves a counting and its detail lines inside one SQLite transaction. On success it also marks
 * the customer as counted and clears the mandatory flag on the visit's selected customer. The
 * transaction commits only when every step succeeds; otherwise it rolls back, and the reasons are
 * collected in counting.Errors.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;


namespace POS
{
    public sealed class Functions
    {
        private Functions()
        {
        }

        public static bool CountingSave(Counting counting)
        {
            bool succeeded = true;
            using (SqliteTransaction transaction = MobileLibrary.SfaDb.BeginTransaction())
            {
                try
                {
                    if (succeeded)
                    {
                        // The header is saved first so that its IdCounting can be copied into each
                        // detail line below.
                        succeeded = counting.Save(transaction);
                    }
                    if (succeeded)
                    {
                        foreach (CountingDetail detail in counting.Details)
                        {
                            detail.IdCounting = counting.IdCounting;
                            // Stops at the first line that fails to save and copies that line's
                            // errors onto the counting, which is what the caller inspects.
                            if (!detail.Save(transaction))
                            {
                                succeeded = false;
                                counting.Errors.AddRange(detail.Errors);
                                break;
                            }
                        }
                    }
                    if (succeeded)
                    {
                        CUS.Customer.MarkAsPosCounted(counting.IdCustomer);
                        MobileLibrary.UIFacade.Visit.SelectedCustomer.FlPosMandatory = false;
                    }
                }
                catch (Exception ex)
                {
                    succeeded = false;
                    counting.Errors.Add(ex.Message);
                }
                finally
                {
                    // An exception also arrives here with succeeded set to false, so it rolls back
                    // rather than committing part of the work.
                    if (succeeded)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Rollback();
                    }
                }
            }
            return succeeded;
        }
    }
}
