/*
 * Supplies a fixed, in-memory list of credit control statuses for lookups; nothing is read from
 * the database. RetrieveAll builds a new list on each call, so a caller that changes the list does
 * not affect later calls.
 */
using System;
using System.Collections.Generic;

namespace ORD
{
  public class CreditControlStatus
  {

    #region Fields

    private Int32 _IdCreditControlStatus;
    private String _DsCreditControlStatus;

    #endregion Fields

    public Int32 IdCreditControlStatus
    {
      get { return _IdCreditControlStatus; }
    }

    public String DsCreditControlStatus
    {
      get { return _DsCreditControlStatus; }
    }

    public static List<CreditControlStatus> RetrieveAll()
    { 
      List<CreditControlStatus> retrieveCreditControlStatus = new List<CreditControlStatus>();
      // Id 0 with an empty description comes first as a blank choice, ahead of the three real
      // statuses.
      retrieveCreditControlStatus.Add(new CreditControlStatus() { _IdCreditControlStatus = 0, _DsCreditControlStatus = "" });
      retrieveCreditControlStatus.Add(new CreditControlStatus() { _IdCreditControlStatus = 1, _DsCreditControlStatus = "Open" });
      retrieveCreditControlStatus.Add(new CreditControlStatus() { _IdCreditControlStatus = 2, _DsCreditControlStatus = "Approved" });
      retrieveCreditControlStatus.Add(new CreditControlStatus() { _IdCreditControlStatus = 3, _DsCreditControlStatus = "Rejected" });
      return retrieveCreditControlStatus;
    }
  }
}
