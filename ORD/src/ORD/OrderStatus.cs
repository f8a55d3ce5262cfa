/*
 * Supplies a fixed, in-memory list of order statuses for lookups, rebuilt on each RetrieveAll
 * call.
 */
using System;
using System.Collections.Generic;

namespace ORD
{
  public  class OrderStatus
  {

    #region Fields

    private Int32 _IdOrderStatus;
    private String _DsOrderStatus;

    #endregion Fields

    public Int32 IdOrderStatus
    {
      get { return _IdOrderStatus; }
    }

    public String DsOrderStatus
    {
      get { return _DsOrderStatus; }
    }

    public static List<OrderStatus> RetrieveAll()
    { 
      List<OrderStatus> retrieveOrderStatus = new List<OrderStatus>();
      // A blank entry with id 0 comes first. The other ids come from the OrderStatuses enum, so
      // they follow its values, while the display texts are fixed here.
      retrieveOrderStatus.Add(new OrderStatus() { _IdOrderStatus = 0, _DsOrderStatus = "" });
      retrieveOrderStatus.Add(new OrderStatus() { _IdOrderStatus = OrderStatuses.Open.ToInt32(), _DsOrderStatus = "OPEN" });
      retrieveOrderStatus.Add(new OrderStatus() { _IdOrderStatus = OrderStatuses.Invoiced.ToInt32(), _DsOrderStatus = "INVOICED" });
      retrieveOrderStatus.Add(new OrderStatus() { _IdOrderStatus = OrderStatuses.PartiallyShipped.ToInt32(), _DsOrderStatus = "Partially Shipped" });
      return retrieveOrderStatus;
    }
  }
}
