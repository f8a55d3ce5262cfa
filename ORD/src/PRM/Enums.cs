// Fixed ids of the promotion settings, as stored in their ID_ columns.
namespace PRM
{
    /// <summary>
    /// Every enum in this file starts at 1, so a zero or default value matches no member, and
    /// casting an unlisted stored id still succeeds but gives an unnamed value.
    /// </summary>
    public enum ApplicationModes
    {
        Mandatory = 1,
        OnDemand = 2,
        AtTheBeginningWanted = 3,
        ToBeProvidedByCompany = 4
    }

    public enum ApplicationConditions
    {
        AllGroups = 1,
        OneGroup = 2,
        SelectedGroup = 3,
        BothOr = 4
    }

    public enum PromotionTypes
    {
        CustomerPromotion = 1,
        Bonus = 2,
        CustomerDiscount = 3,
        DirectDiscount = 4
    }

    public enum DiscountTypes
    {
        PublicDiscount = 1
    }

    public enum CustomerTypes
    {
        Agent = 1
    }
}
