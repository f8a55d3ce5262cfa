/*
 * Builds, once, the WHERE fragment that decides whether a coverage row aliased cov1 applies to a
 * given customer and its attributes, and returns the same cached string on later calls. Each
 * clause leaves a criterion open when its column is null and otherwise requires a match with the
 * bound parameter.
 */
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace CUS
{
    public class Coverage
    {

        private static string _StandardCoverageSQL;
        public static string StandardCoverageSQL() 
        {
            if (_StandardCoverageSQL == null)
            { 
                StringBuilder SQL = new StringBuilder();
                SQL.Append("   and (cov1.ID_MAIN_CUSTOMER is null or cov1.ID_MAIN_CUSTOMER = @id_main_customer) ");
                SQL.Append("   and (cov1.ID_CUSTOMER is null or cov1.ID_CUSTOMER = @id_customer) ");
                SQL.Append("   and (cov1.ID_CHANNEL1 is null or cov1.ID_CHANNEL1 = @id_channel1) ");
                SQL.Append("   and (cov1.ID_CHANNEL2 is null or cov1.ID_CHANNEL2 = @id_channel2) ");
                SQL.Append("   and (cov1.ID_CHANNEL3 is null or cov1.ID_CHANNEL3 = @id_channel3) ");
                SQL.Append("   and (cov1.ID_CHANNEL4 is null or cov1.ID_CHANNEL4 = @id_channel4) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE1 is null or cov1.ID_GROUP_CODE1 = @id_group_code1) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE2 is null or cov1.ID_GROUP_CODE2 = @id_group_code2) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE3 is null or cov1.ID_GROUP_CODE3 = @id_group_code3) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE4 is null or cov1.ID_GROUP_CODE4 = @id_group_code4) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE5 is null or cov1.ID_GROUP_CODE5 = @id_group_code5) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE6 is null or cov1.ID_GROUP_CODE6 = @id_group_code6) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE7 is null or cov1.ID_GROUP_CODE7 = @id_group_code7) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE8 is null or cov1.ID_GROUP_CODE8 = @id_group_code8) ");
                SQL.Append("   and (cov1.ID_GROUP_CODE9 is null or cov1.ID_GROUP_CODE9 = @id_group_code9) ");
                SQL.Append("   and (cov1.ID_DYNAMIC_VOLUME1 is null or cov1.ID_DYNAMIC_VOLUME1 = @id_dynamic_volume1) ");
                SQL.Append("   and (cov1.ID_DYNAMIC_VOLUME2 is null or cov1.ID_DYNAMIC_VOLUME2 = @id_dynamic_volume2) ");
                SQL.Append("   and (cov1.ID_DYNAMIC_VOLUME3 is null or cov1.ID_DYNAMIC_VOLUME3 = @id_dynamic_volume3) ");
                SQL.Append("   and (cov1.ID_DYNAMIC_VOLUME4 is null or cov1.ID_DYNAMIC_VOLUME4 = @id_dynamic_volume4) ");
                SQL.Append("   and (cov1.ID_DYNAMIC_VOLUME5 is null or cov1.ID_DYNAMIC_VOLUME5 = @id_dynamic_volume5) ");
                // Bitmask test: every bit set in the row's mask must also be set in the parameter.
                // A row value of 5 with a parameter of 7 gives 5 & 7 = 5 and matches. With a
                // parameter of 4 it gives 4, which differs from 5, so the row is excluded.
                SQL.Append("   and (cov1.MT_MULTI_SELECT1 is null or (cov1.MT_MULTI_SELECT1 & @mt_multi_select1 = cov1.MT_MULTI_SELECT1)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT2 is null or (cov1.MT_MULTI_SELECT2 & @mt_multi_select2 = cov1.MT_MULTI_SELECT2)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT3 is null or (cov1.MT_MULTI_SELECT3 & @mt_multi_select3 = cov1.MT_MULTI_SELECT3)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT4 is null or (cov1.MT_MULTI_SELECT4 & @mt_multi_select4 = cov1.MT_MULTI_SELECT4)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT5 is null or (cov1.MT_MULTI_SELECT5 & @mt_multi_select5 = cov1.MT_MULTI_SELECT5)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT6 is null or (cov1.MT_MULTI_SELECT6 & @mt_multi_select6 = cov1.MT_MULTI_SELECT6)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT7 is null or (cov1.MT_MULTI_SELECT7 & @mt_multi_select7 = cov1.MT_MULTI_SELECT7)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT8 is null or (cov1.MT_MULTI_SELECT8 & @mt_multi_select8 = cov1.MT_MULTI_SELECT8)) ");
                SQL.Append("   and (cov1.MT_MULTI_SELECT9 is null or (cov1.MT_MULTI_SELECT9 & @mt_multi_select9 = cov1.MT_MULTI_SELECT9)) ");
                SQL.Append("   and (cov1.ID_DISCOUNT_TYPE is null or cov1.ID_DISCOUNT_TYPE = @id_discount_type) ");
                // A customer list restriction passes only when CUS_CUSTOMER_LIST_DETAIL links the
                // customer to that list.
                SQL.Append("   and (cov1.ID_CUSTOMER_LIST is null or cov1.ID_CUSTOMER_LIST IN  (select ID_CUSTOMER_LIST from CUS_CUSTOMER_LIST_DETAIL where ID_CUSTOMER=@id_customer) )");

                _StandardCoverageSQL = SQL.ToString();
            }

            return _StandardCoverageSQL;
        }
    }
}
