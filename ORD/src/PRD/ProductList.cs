/*
 * Groups ProductCache items under one category and brand pair, e.g. "Drinks" and "Soda" give the
 * heading "Drinks - Soda".
 */
using System.Collections.Generic;
using MobileLibrary;
using Mono.Data.Sqlite;

namespace PRD
{
	public class ProductList
	{
		
		#region properties

		public int IdCategory { get; set; }
		public string DsCategory { get; set; }
		public int IdBrand { get; set; }
		public string DsBrand { get; set; }
		public string DsCategoryBrand { get { return DsCategory + " - " + DsBrand; } }

		List<ProductCache> _products;
		/// <summary>
		/// Never returns null: a missing or null-assigned list is replaced by a new empty one on
		/// read.
		/// </summary>
		public List<ProductCache> Products 
		{
			get 
			{
				if (this._products == null)
				{
					this._products = new List<ProductCache>();
				}

				return this._products;
			}
			set 
			{
				this._products = value;
			}
		}
		#endregion

		#region constructors

		public ProductList()
		{

		}
		#endregion
	}
}
