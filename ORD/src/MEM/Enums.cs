// Fixed ids of the equipment order, receipt and audit records, as stored in their ID_ columns.
using System;

namespace MEM
{
    /// <summary>
    /// Equipment order status. Local is the name the order screen uses for a draft kept on the
    /// device.
    /// </summary>
    public enum OrderStatuses
    {
        Draft = 1,
        Local = Draft,
        Canceled = 2
    }

    public enum ReceiptStatuses
    {
        Draft = 1
    }

    /// <summary>
    /// Ids of the MEM_AUDIT_PROBLEM rows. NotApplicable is 0, the blank "no problem" entry.
    /// </summary>
    public enum AuditProblems
    {
        NotApplicable = 0,
        CodeNotFound = 1,
        BarcodeNotFound = 2,
        BadSerial = 3,
        BadLogo = 4,
        MisMatch = 5,
        Swapped = 6,
        Swap = 7,
        Converted = 8,
        Found = 9,
        NotMerch = 10
    }

    /// <summary>
    /// Remarks are summed into MtRemark, so each is its own bit.
    /// </summary>
    [Flags]
    public enum AuditRemarks
    {
        RepairRequired = 1,
        RoundOutRequired = 2
    }

    public enum AuditResults
    {
        Ok = 1,
        NotOk = 2,
        Lost = 3
    }
}
