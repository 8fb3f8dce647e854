/*
 * Turns a UUID value into an upper-case string for a varchar or text column, using the supplied
 * DataAdapter.
 */
using System;
using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    internal sealed class Uuid2VarcharCaster : XB
    {
        DataAdapter adapter; // 문자열 변환함수 포인터
        public Uuid2VarcharCaster(DataAdapter converter)
        {
            this.adapter = converter;
        } // 생성자 함수

        public object ConvertValue(object value, WriteOptions mappingTable)
        {
            /* NULL값은 DBNull로 반환합니다. */
            if (value == null) { return DBNull.Value; }

            try
            {
                // A null from ConvertToString makes ToUpper throw, and that, like any adapter
                // failure, surfaces as an ApiException carrying only the original message.
                string text = this.adapter.ConvertToString(value);
                return text.ToUpper();
            }
            catch (Exception ek) { throw new ApiException("UUID2VarcharCast", ek.Message); }
        }
    } // Uuid2VarcharCaster
} // HubSpotConnector
