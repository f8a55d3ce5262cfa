/*
 * One entry for a multi-select list: an integer ID, a string value and a checked flag.
 */
namespace MobileLibrary
{
    public class MultiSelectItem
    {
        public int IdValue { get; set; }
        public string DsValue { get; set; }
        public bool Checked { get; set; }
    }
}
