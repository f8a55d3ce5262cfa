// Fixed ids of product types and units, as stored in ID_PRODUCT_TYPE and PRD_UNIT.ID_UNIT.
namespace PRD
{
    public enum ProductTypes
    {
        Standard = 1,
        Reciped = 2,
        Deposit = 3,
        Coupon = 4,
        ServiceGiven = 5,
        Promotion = 6,
        MEM = 7
    }

    /// <summary>
    /// Pi is unit 1, the piece that deposit lines use. Units is the piece and Case and Boxes are
    /// the case (Cs) under the names the order screens use.
    /// </summary>
    public enum Units
    {
        Pi = 1,
        Units = Pi,
        Cs = 2,
        Case = Cs,
        Boxes = Cs,
        Package = 3,
        Rc = 4,
        TRY = 5
    }

    public enum ProductGroupTypes
    {
    }
}
