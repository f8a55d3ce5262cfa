/*
 * Holds an order detail type's id and description in plain fields, and ToString returns the
 * description.
 */
using System.Collections.Generic;

namespace ORD
{
    [System.Serializable()]
    public class OrderDetailType
    {
        private short _IdOrderDetailType;
        private string _DsOrderDetailType;

        public short IdOrderDetailType
        {
            get {return _IdOrderDetailType; }
            set { _IdOrderDetailType = value;}
        }

        public string DsOrderDetailType
        {
            get {return _DsOrderDetailType; }
            set { _DsOrderDetailType = value;}
        }

        public override string ToString() {  return DsOrderDetailType; }

        /// <summary>
        /// Builds and returns a new empty list on each call, without reading any rows.
        /// </summary>
        public static List<OrderDetailType> RetrieveAll()
        {
            List<OrderDetailType> OrderDetailTypes = new List<OrderDetailType>();

            return OrderDetailTypes;
        }
    }
}
