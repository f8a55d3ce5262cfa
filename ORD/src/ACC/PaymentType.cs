using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using System.Data.Common;
using MobileLibrary;

namespace ACC
{
    [Serializable]
    public class PaymentType
    {
        // PROPERTIES
        public int IdPaymentType;
        public string DsPaymentType;

        // PUBLIC INTERFACE
        
        /// <summary>
        /// Represent the current PaymentType
        /// </summary>
        public override string ToString()
        {
            return this.DsPaymentType;
        }
        /// <summary>
        /// Retrieve all the Payment Types
        /// </summary>
        /// <returns>The List with all the available payment types</returns>
        public static List<PaymentType> RetrieveAll()
        {
            var result = new List<PaymentType>();
            result.Add(new PaymentType() { DsPaymentType = "Наличные", IdPaymentType = 1 });
            result.Add(new PaymentType() { DsPaymentType = "Кред.карта", IdPaymentType = 2 });
            result.Add(new PaymentType() { DsPaymentType = "Чек", IdPaymentType = 3 });
            result.Add(new PaymentType() { DsPaymentType = "Senet", IdPaymentType = 4 });
			result.Add(new PaymentType() { DsPaymentType = "Açık", IdPaymentType = 5 });
			result.Add(new PaymentType() { DsPaymentType = "Havale", IdPaymentType = 6 });
            return result;
        }

        public static PaymentType GetInstance(int idPaymentType)
        {
            // Returns null for an id that is not in the fixed list.
            return RetrieveAll().FirstOrDefault(e => e.IdPaymentType.Equals(idPaymentType));
        }

        /// <summary>
        /// Retrieve the Payment Types available for collections
        /// </summary>
        /// <returns>The List with the payment types available for collections</returns>
        public static List<PaymentType> RetrieveAllByCollection()
        {
            var result = new List<PaymentType>();
            result.Add(new PaymentType() { DsPaymentType = "Peşin", IdPaymentType = 1 });
            result.Add(new PaymentType() { DsPaymentType = "Kredi Kartı", IdPaymentType = 2 });
            result.Add(new PaymentType() { DsPaymentType = "Çek", IdPaymentType = 3 });
            result.Add(new PaymentType() { DsPaymentType = "Senet", IdPaymentType = 4 });
            return result;
        }
    }
}
