using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MobileLibrary;
using Mono.Data.Sqlite;

namespace PRD   //Product
{
    /// <summary>
    /// Representa um produto.
    /// </summary>
    [Serializable()]
    public class Product
    {
        #region - Atributos -
        private int _idProduct;
        private string _dsProduct;
        private string _dsProductNo;
        private int _idUnitSmall;
        private int _idUnitSales;
        private short? _idUnitLoading;
        private decimal _mtVatRate;
        private short _idProductType;
        private int _idBrand;
        private int _idBrandDetail;
        private int _idCategory;
        private int _idCategoryDetail;
        private int _idCategorySubDetail;
        private int? _idGroupCode1;
        private int? _idGroupCode2;
        private int? _idGroupCode3;
        private int? _idDiscountGroup;
        private short _flActive;
        private short _flReverseStock;
        private int _mtDivisible;
        private bool _flUpdated;
        private string _dsParameter;

        private List<ProductUnit> _Units;
        private ProductUnit _SmallUnit;
        private List<ChainStoreCode> _ChainStoreCodes;
        private List<Deposit> _deposits;
        private QualityCertificate _qualityCertificate;
        private DealerCustomsCode _dealerCustomsCode;

        /// <summary>
        /// Estoque do produto. Só é calculado se o produto vier de uma consulta
        /// através do método <code>GetInstanceWithStocks(int idProduct, short idUnit)</code>
        /// ou <code>Search(...)</code>.
        /// </summary>
        private decimal _MtStock;
        private decimal _MtStockDealer;

        #endregion

        #region - Construtores -

        /// <summary>
        /// Construtor usado para criação de um registro vazio.
        /// </summary>
        private Product() { }

        /// <summary>
        /// Construtor usado pelos RetrieveMethod, que populam a partir de SQLs.
        /// </summary>
        /// <param name="reader">DataReader. O nome das colunas deve ser o mesmo da tabela.</param>
        private Product(SqliteDataReader reader)
        {
            _idProduct = Convert.ToInt32(reader["ID_PRODUCT"]);
            _dsProduct = reader["DS_PRODUCT"].ToString();
            _dsProductNo = reader["DS_PRODUCT_NO"].ToString();
            _idUnitSmall = Convert.ToInt32(reader["ID_UNIT_SMALL"]);
            _idUnitSales = Convert.ToInt32(reader["ID_UNIT_SALES"]);
            // Nullable columns are read only when not DBNull; nullable fields stay null, the int
            // fields fall back to 0, and IdUnitLoading then falls back to IdUnitSales.
            if (!Object.ReferenceEquals(reader["ID_UNIT_LOADING"], DBNull.Value))
                _idUnitLoading = reader["ID_UNIT_LOADING"].ToInt16();
            _mtVatRate = Convert.ToDecimal(reader["MT_VAT_RATE"]);
            _idProductType = Convert.ToInt16(reader["ID_PRODUCT_TYPE"]);
            _idBrand = Convert.ToInt32(reader["ID_BRAND"]);
            if (!Object.ReferenceEquals(reader["ID_BRAND_DETAIL"], DBNull.Value))
                _idBrandDetail = Convert.ToInt32(reader["ID_BRAND_DETAIL"]);
            _idCategory = Convert.ToInt32(reader["ID_CATEGORY"]);
            if (!Object.ReferenceEquals(reader["ID_CATEGORY_DETAIL"], DBNull.Value))
                _idCategoryDetail = Convert.ToInt32(reader["ID_CATEGORY_DETAIL"]);
            if (!Object.ReferenceEquals(reader["ID_CATEGORY_SUB_DETAIL"], DBNull.Value))
                _idCategorySubDetail = Convert.ToInt32(reader["ID_CATEGORY_SUB_DETAIL"]);
            if (!Object.ReferenceEquals(reader["ID_GROUP_CODE1"], DBNull.Value))
                _idGroupCode1 = Convert.ToInt32(reader["ID_GROUP_CODE1"]);
            if (!Object.ReferenceEquals(reader["ID_GROUP_CODE2"], DBNull.Value))
                _idGroupCode2 = Convert.ToInt32(reader["ID_GROUP_CODE2"]);
            if (!Object.ReferenceEquals(reader["ID_GROUP_CODE3"], DBNull.Value))
                _idGroupCode3 = Convert.ToInt32(reader["ID_GROUP_CODE3"]);
            if (!Object.ReferenceEquals(reader["ID_DISCOUNT_GROUP"], DBNull.Value))
                _idDiscountGroup = Convert.ToInt32(reader["ID_DISCOUNT_GROUP"]);
            _flActive = Convert.ToInt16(reader["FL_ACTIVE"]);
            _flReverseStock = Convert.ToInt16(reader["FL_REVERSE_STOCK"]);
            // DS_PARAMETER is a positional flag string: character 0 is sellable, 1 return enabled,
            // 2 free of charge, and "1" means set.
            _dsParameter = reader["DS_PARAMETER"].ToString();
            if (!Object.ReferenceEquals(reader["MT_DIVISIBLE"], DBNull.Value))
                _mtDivisible = Convert.ToInt32(reader["MT_DIVISIBLE"]);
        }

        #endregion - Construtores -

        #region - Propriedades -

        /// <summary>
        /// ID do produto. Chave da tabela.
        /// </summary>
        public int IdProduct { get { return _idProduct; } }

        /// <summary>
        /// Nome do produto.
        /// </summary>
        public string DsProduct { get { return _dsProduct; } }

        /// <summary>
        /// "Código" do produto. Diferente do ID (que é uma seqüencial). 
        /// Trata-se de uma outra identificação do produto que é recebida do ERP 
        /// e que não pode ser tratada como o "primary key" desse produto.
        /// </summary>
        public string DsProductNo { get { return _dsProductNo; } }

        /// <summary>
        /// ID da unidade de medida em que o produto é registrado no ERP. 
        /// A nomeclatura "small" para esse atributo é proposital e refere a unidade de menor nivel.
        /// </summary>
        /// <example>
        /// Se o produto, por exemplo, é uma caixa e um pallet. De todas a unidades que ele 
        /// possuir, a caixa será o "smallUnit".
        /// </example>
        public int IdUnitSmall { get { return _idUnitSmall; } }

        /// <summary>
        /// ID da unidade de medida em que mostraremos as informações do produto para o cliente.
        /// "Unidade de venda" em linguagem de usuário.
        /// </summary>
        public int IdUnitSales { get { return _idUnitSales; } }

        /// <summary>
        /// ID da unidade de medida em que selecionaremos o produto em operações de carregamento,
        /// devolução e acerto.
        /// Se não possuir estoque nessa unidade selecionada, não deixaremos carregar.
        /// Se o valor desse atributo estiver nulo, assumiremos IdUnitSales.
        /// </summary>
        public short? IdUnitLoading
        {
            get
            {
                // When no loading unit is stored, the sales unit is used, so this property never
                // returns null.
                if (_idUnitLoading == null)
                    return IdUnitSales.ToInt16();
                else
                    return _idUnitLoading;
            }
        }

        /// <summary>
        /// Alíquota de imposto.
        /// </summary>
        public decimal MtVatRate { get { return _mtVatRate; } }

        /// <summary>
        /// Códifo do tipo do produto.
        /// </summary>
        public short IdProductType { get { return _idProductType; } }

        /// <summary>
        /// Variável que centraliza os valores possiveis do tipo de produto
        /// </summary>
        public ProductTypes ProductType { get { return this.IdProductType.ObjectToEnum<ProductTypes>(); } }

        /// <summary>
        /// ID da marca do produto.
        /// </summary>
        public int IdBrand { get { return _idBrand; } }

        /// <summary>
        /// ID do detalhe de marca do produto.
        /// </summary>
        public int IdBrandDetail { get { return _idBrandDetail; } }

        /// <summary>
        /// ID da categoria do produto.
        /// </summary>
        public int IdCategory { get { return _idCategory; } }

        /// <summary>
        /// ID do detalhe de categoria do produto.
        /// </summary>
        public int IdCategoryDetail { get { return _idCategoryDetail; } }

        /// <summary>
        /// ID do detalhe do detalhe de categoria do produto.
        /// </summary>
        public int IdCategorySubDetail { get { return _idCategorySubDetail; } }

        /// <summary>
        /// Código 1 de agrupamento.
        /// </summary>
        public int? IdGroupCode1 { get { return _idGroupCode1; } }

        /// <summary>
        /// Código 2 de agrupamento.
        /// </summary>
        public int? IdGroupCode2 { get { return _idGroupCode2; } }

        /// <summary>
        /// Código 3 de agrupamento.
        /// </summary>
        public int? IdGroupCode3 { get { return _idGroupCode3; } }

        /// <summary>
        /// Código do grupo de desconto.
        /// </summary>
        public int? IdDiscountGroup { get { return _idDiscountGroup; } }

        /// <summary>
        /// Flag que indica se o produto é "ativo". Essa flag traz como informação
        /// se o produto é impeditivo ou não. Nesse caso, produtos inativos deverão não deverão
        /// ser do tipo impeditivo.
        /// </summary>
        public bool FlActive { get { return _flActive == 1; } }

        /// <summary>
        /// Flag que indica se o estoque deve ser "revertido" mediante inadimplência do cliente.
        /// </summary>
        public bool FlReverseStock { get { return _flReverseStock == 1; } set { _flReverseStock = (short)(value ? 1 : 0); } }

        /// <summary>
        /// Quantidade de produtos minimos que não pode ter uma venda de fração.
        /// </summary>
        public int MtDivisible { get { return _mtDivisible; } }

        /// <summary>
        /// Flag que indica se o produto foi alterado.
        /// </summary>
        public bool FlUpdated
        {
            get { return _flUpdated; }
            set { _flUpdated = value; }
        }
        #endregion - Propriedades -

        #region - Métodos estáticos -

        /// <summary>
        /// Retorna um produto pelo seu ID ou um produto vazio se o IdProduct for passado como null.
        /// </summary>
        /// <param name="idProduct">ID do produto. Pode ser null.</param>
        /// <returns>Produto encontrado ou "novo" se o IdProduct for null.</returns>
        public static Product GetInstance(int? idProduct)
        {
            Product product = null;
            // With no id an empty product is returned, and with an id that does not exist the
            // result is null, so callers must handle both cases.
            if (idProduct.HasValue)
                using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT WHERE ID_PRODUCT = @ID_PRODUCT"))
                {
                    SfaDb.AddInParameter(cmd, "ID_PRODUCT", System.Data.DbType.Int32, idProduct);
                    using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                        if (reader.Read())
                            product = new Product(reader);
                }
            else
                product = new Product();
            return product;
        }

        /// <summary>
        /// Busca um produto pelo ID e pela unidade de medida em que se deseja buscar o estoque.
        /// </summary>
        /// <param name="idProduct">ID do produto.</param>
        /// <param name="idUnit">Unidade de medida em que se deseja buscar o estoque.</param>
        /// <returns>Produto com informações do estoque já populadas.</returns>
        public static Product GetInstanceWithStocks(int idProduct, short idUnit)
        {
            Product product = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(@"select prd.*, sto.MT_STOCK, sto.MT_STOCK_DEALER from PRD_PRODUCT prd, PRD_PRODUCT_UNIT sto where prd.ID_PRODUCT=@id_product and prd.ID_PRODUCT = sto.ID_PRODUCT and sto.ID_UNIT=@id_unit"))
            {
                SfaDb.AddInParameter(cmd, "ID_PRODUCT", System.Data.DbType.Int32, idProduct);
                // The stock join is on the requested unit, so a product with no PRD_PRODUCT_UNIT
                // row for idUnit returns null even though it exists.
                SfaDb.AddInParameter(cmd, "ID_UNIT", System.Data.DbType.Int16, idUnit);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        product = new Product(reader);
                        // Only this method and Search fill the stock fields; products from other
                        // lookups report 0 stock.
                        product._MtStock = Convert.ToDecimal(reader["MT_STOCK"]);
                        product._MtStockDealer = Convert.ToDecimal(reader["MT_STOCK_DEALER"]);
                    }
                }
            }
            return product;
        }

        public static List<Product> Search(string dsProductCode, int idBrand, int idCategory, int idCategoryDetail, int idCategorySubDetail, string dsCategorySubDetail, bool flDisplayOnlyVehicleStock, bool flDisplayOnlyDealerStock, bool flDisplayOnlyChainStoreCoded, string lastSoldProductsString)
        {
            List<Product> ret = new List<Product>();
            // The initial text is replaced before execution; the command exists early so
            // parameters can be added while the SQL is assembled.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select"))
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(" select ");
                sql.Append("    prd.*, sto.MT_STOCK, sto.MT_STOCK_DEALER ");
                sql.Append(" from ");
                sql.Append("    PRD_PRODUCT prd, PRD_PRODUCT_UNIT sto, PRD_CATEGORY category, PRD_CATEGORY_DETAIL category_detail, PRD_BRAND_DETAIL brand_detail");
                sql.Append(" where ");
                // Stock is read from the row flagged as the small unit, so MtStock and
                // MtStockDealer in search results are in the product's small unit.
                sql.Append("    prd.ID_PRODUCT = sto.ID_PRODUCT and sto.FL_SMALL_UNIT = 1 ");
                // These are inner joins, so a product missing its category, category detail or
                // brand detail row is never returned, and a null ID_BRAND_DETAIL or
                // ID_CATEGORY_DETAIL drops it too.
                sql.Append("    and prd.ID_CATEGORY = category.ID_CATEGORY and prd.ID_CATEGORY_DETAIL = category_detail.ID_CATEGORY_DETAIL");
                sql.Append("    and prd.ID_BRAND_DETAIL = brand_detail.ID_BRAND_DETAIL ");
                if (flDisplayOnlyVehicleStock)
                {
                    // With no last sold products, "0" keeps the IN list valid SQL, so only
                    // products with vehicle stock above zero pass; otherwise those products also
                    // pass with zero stock.
                    sql.Append("   and (sto.MT_STOCK > 0 OR prd.ID_PRODUCT in (" + (!string.IsNullOrEmpty(lastSoldProductsString) ? lastSoldProductsString : "0") + "))");
                }
                else if (flDisplayOnlyDealerStock)
                {
                    sql.Append("    and sto.MT_STOCK_DEALER > 0 ");
                }
                if (!string.IsNullOrEmpty(dsProductCode))
                {
                    // A code starting with a digit is matched against the product number, anything
                    // else against the name; both are prefix matches, since "%" is appended only
                    // at the end.
                    if ((dsProductCode.Substring(0, 1)).IsNumeric())
                        sql.Append(" and prd.DS_PRODUCT_NO like @ds_product_code ");
                    else
                        sql.Append(" and prd.DS_PRODUCT like @ds_product_code ");
                    SfaDb.AddInParameter(cmd, "DS_PRODUCT_CODE", System.Data.DbType.String, dsProductCode + "%");
                }
                // A value of 0 means "no filter" for brand and every category level, so no product
                // with an id of 0 can be filtered on.
                if (idBrand != 0)
                    sql.Append(" and prd.ID_BRAND  = " + idBrand);
                if (idCategory != 0)
                    sql.Append(" and prd.ID_CATEGORY = " + idCategory);
                if (idCategoryDetail != 0)
                    sql.Append(" and prd.ID_CATEGORY_DETAIL = " + idCategoryDetail);
                if (idCategorySubDetail != 0)
                    sql.Append(" and prd.ID_CATEGORY_SUB_DETAIL = " + idCategorySubDetail);
                if (!string.IsNullOrEmpty(dsCategorySubDetail))
                {
                    sql.Append("    and prd.ID_CATEGORY_SUB_DETAIL in (select ID_CATEGORY_SUB_DETAIL from PRD_CATEGORY_SUB_DETAIL where DS_CATEGORY_SUB_DETAIL = @ds_category_sub_detail) ");
                    SfaDb.AddInParameter(cmd, "DS_CATEGORY_SUB_DETAIL", System.Data.DbType.String, dsCategorySubDetail);
                }
                // Results follow the printed document order of category, then category detail,
                // then brand detail, and only then the product name.
                sql.Append(" order by ");
                sql.Append("    category.MT_DOCUMENT_PRINT_ORDER, category_detail.MT_DOCUMENT_PRINT_ORDER, brand_detail.MT_DOCUMENT_PRINT_ORDER, prd.DS_PRODUCT");

                cmd.CommandText = sql.ToString();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    Product product;
                    while (reader.Read())
                    {
                        product = new Product(reader);
                        product._MtStock = Convert.ToDecimal(reader["MT_STOCK"]);
                        product._MtStockDealer = Convert.ToDecimal(reader["MT_STOCK_DEALER"]);
                        ret.Add(product);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Retorna todos os registros da tabela nessa classe.
        /// </summary>
        /// <returns>Todos os registros da tabela.</returns>
        public static List<Product> RetrieveAll()
        {
            List<Product> ret = new List<Product>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT"))
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    while (reader.Read())
                        ret.Add(new Product(reader));
            return ret;
        }

        /// <summary>
        /// Busca pelo código interno do produto no ERP.
        /// </summary>
        public static Product RetrieveByProductNumber(string productNo)
        {
            Product ret = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT WHERE DS_PRODUCT_NO = @DS_PRODUCT_NO"))
            {
                SfaDb.AddInParameter(cmd, "DS_PRODUCT_NO", System.Data.DbType.String, productNo);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    if (reader.Read())
                        ret = new Product(reader);
            }
            return ret;
        }

        public static Product RetrieveByChainStoreCode(long idCustomer, string chainStoreCode)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("    p.* ");
            sql.Append(" from ");
            sql.Append("    PRD_PRODUCT p, PRD_CHAIN_STORE_CODE csc");
            sql.Append(" where ");
            sql.Append("    p.ID_PRODUCT = csc.ID_PRODUCT ");
            sql.Append("    and csc.DS_CHAIN_STORE_CODE = @ds_chain_Store_code ");
            sql.Append("    and csc.ID_CUSTOMER = @id_customer ");

            Product ret = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                // Parameter names are given in upper case while the SQL uses mixed case, which
                // relies on name matching being case-insensitive.
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", System.Data.DbType.Int64, idCustomer);
                SfaDb.AddInParameter(cmd, "DS_CHAIN_STORE_CODE", System.Data.DbType.String, chainStoreCode);
                cmd.CommandText = sql.ToString();

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    if (reader.Read())
                    {
                        ret = new Product(reader);
                    }
                    else
                    {
                        // Null is already the default, so no match and no row both mean null; when
                        // several products share the code for the customer, the first row read is
                        // returned.
                        ret = null;
                    }
            }

            return ret;
        }

        public static Product RetrieveByProductBarcode(string barcode, ref int barcodeUnit)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("    p.*, pu.ID_UNIT BARCODE_UNIT");
            sql.Append(" from ");
            sql.Append("    PRD_PRODUCT p, PRD_PRODUCT_UNIT pu ");
            sql.Append(" where ");
            sql.Append("    p.ID_PRODUCT = pu.ID_PRODUCT ");
            sql.Append("    and pu.DS_BARCODE = @DS_BARCODE");

            Product ret = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                SfaDb.AddInParameter(cmd, "DS_BARCODE", System.Data.DbType.String, barcode);
                cmd.CommandText = sql.ToString();

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        // Read before building the product so the caller learns which unit the
                        // scanned barcode belongs to; when no row matches, barcodeUnit keeps the
                        // caller's value.
                        barcodeUnit = Convert.ToInt32(reader["BARCODE_UNIT"]);
                        ret = new Product(reader);
                    }
                    // A second matching row makes the result null, so a barcode shared by more
                    // than one product or unit resolves to nothing; barcodeUnit keeps the value
                    // written from the first row.
                    if (reader.Read())
                    {
                        ret = null;
                    }
                }
            }

            return ret;
        }

        public static List<KeyValuePair<int, string>> RetrievePosEquipments(int idChannel)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("    prd.ID_PRODUCT, prd.DS_PRODUCT, pos.DS_APPLICABLE_CHANNEL, pos.MT_DISPLAY_ORDER ");
            sql.Append(" from ");
            sql.Append("    PRD_PRODUCT prd, POS_HEADER pos ");
            sql.Append(" where ");
            // Only products of type MEM that have a POS_HEADER row are listed; the type is
            // compared by its numeric enum value.
            sql.Append("    prd.ID_PRODUCT_TYPE = " + (int)ProductTypes.MEM);
            sql.Append("    and prd.ID_PRODUCT = pos.ID_PRODUCT_POS ");
            sql.Append(" order by MT_DISPLAY_ORDER ");

            List<KeyValuePair<int, string>> ret = new List<KeyValuePair<int, string>>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                cmd.CommandText = sql.ToString();
                // The first entry is always (0, ""), so the list is never empty and carries a
                // blank choice even when no equipment applies to the channel.
                ret.Add(new KeyValuePair<int, string>(0, ""));
                string channels = null;
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    while (reader.Read())
                    {
                        channels = reader["DS_APPLICABLE_CHANNEL"].ToString();
                        // DS_APPLICABLE_CHANNEL is a comma-separated list, so the channel must
                        // match a whole entry: for channel 3, "3", "3,7", "1,3,7" and "7,3" match,
                        // while "13" or "31,4" do not.
                        if (channels == idChannel.ToString() || channels.StartsWith(idChannel + ",") || channels.Contains("," + idChannel + ",") || channels.EndsWith("," + idChannel))
                            ret.Add(new KeyValuePair<int, string>(Convert.ToInt32(reader["ID_PRODUCT"]), reader["DS_PRODUCT"].ToString()));
                    }
            }

            return ret;
        }


        #endregion - Métodos estáticos -

        #region - Métodos -

        /// <summary>
        /// Verifica o indicador de unidade de medida e retorna seu multiplicador correspondente.
        /// </summary>
        /// <param name="fromUnit">IdUnit da unidade em que se deseja "converter"</param>
        /// <param name="toUnit">IdUnit da unidade do produto.</param>
        public decimal UnitMultiplier(short fromUnit, short toUnit)
        {
            // Equal units return 1 without loading Units, so no database access happens for a
            // same-unit conversion.
            if (fromUnit.Equals(toUnit))
            {
                return 1;
            }
            else
            {
                // Both units must exist among the product's units, since First throws otherwise.
                // The result is the ratio of multipliers: with fromUnit multiplier 12 and toUnit
                // multiplier 1, the factor is 12.
                decimal auxFrom = this.Units.First(e => e.IdUnit.Equals(fromUnit)).MtMultiplier;
                decimal auxTo = this.Units.First(e => e.IdUnit.Equals(toUnit)).MtMultiplier;
                return (auxFrom / auxTo);
            }
        }

        #endregion - Métodos -

        /// <summary>
        /// Each of these flags needs DS_PARAMETER to hold at least that many characters; a shorter
        /// value throws instead of returning false.
        /// </summary>
        public bool FlSellable { get { return (_dsParameter.Substring(0, 1) == "1"); } }
        public bool FlReturnEnabled { get { return (_dsParameter.Substring(1, 1) == "1"); } }
        public bool FlFreeOfChargeEnabled { get { return (_dsParameter.Substring(2, 1) == "1"); } }
        public List<ProductUnit> Units
        {
            get
            {
                // Units are loaded once on first access and cached for the life of this instance;
                // later database changes are not seen.
                if (_Units == null)
                    _Units = ProductUnit.RetrieveAll(this.IdProduct);
                return _Units;
            }
        }
        public ProductUnit SmallUnit
        {
            get
            {
                // Takes the unit whose id equals IdUnitSmall and throws when the product has no
                // such unit row.
                if (_SmallUnit == null)
                    _SmallUnit = this.Units.Where(u => u.IdUnit == this.IdUnitSmall).First();
                return _SmallUnit;
            }
        }
        public List<ChainStoreCode> ChainStoreCodes
        {
            get
            {
                if (_ChainStoreCodes == null)
                    _ChainStoreCodes = ChainStoreCode.RetrieveAll(this.IdProduct);
                return _ChainStoreCodes;
            }
            // The setter lets callers replace the cached list, and a null value makes the next
            // read reload from the database.
            set { _ChainStoreCodes = value; }
        }
        public List<Deposit> Deposits
        {
            get
            {
                if (_deposits == null)
                    _deposits = PRD.Deposit.RetrieveAll(this.IdProduct);
                return _deposits;
            }
            set { _deposits = value; }
        }
        public QualityCertificate QualityCertificate
        {
            get
            {
                // A null result is not cached, so a product without a certificate queries again on
                // every access; the same holds for DealerCustomsCode.
                if (_qualityCertificate == null)
                    _qualityCertificate = QualityCertificate.GetInstanceByProduct(this.IdProduct);
                return _qualityCertificate;
            }
        }
        public DealerCustomsCode DealerCustomsCode
        {
            get
            {
                if (_dealerCustomsCode == null)
                    _dealerCustomsCode = DealerCustomsCode.GetInstancebyProduct(this.IdProduct);
                return _dealerCustomsCode;
            }
        }

        /// <summary>
        /// Stock is exposed rounded to whole numbers, for example 4.5 becomes 4 under the default
        /// banker's rounding, while the fractional value is kept internally.
        /// </summary>
        public decimal MtStock { get { return Math.Round(_MtStock, 0);   } }
        public decimal MtStockDealer { get { return Math.Round(_MtStockDealer, 0); } }
    }
}
