using System;
using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // varchar나 text형 삽입용 문자열 캐스팅 클래스
    internal sealed class NumberValueCaster : XB
    {
        DataAdapter adapter; // 문자열 변환함수 포인터
        // 생성자 함수
        public NumberValueCaster(DataAdapter converter)
        {
            this.adapter = converter;
        } // 생성자 함수

        /// <summary>
        /// Null becomes DBNull. Otherwise the adapter decides the text form of the number, so
        /// culture and precision follow it.
        /// </summary>
        public object ConvertValue(object value, WriteOptions mappingTable)
        {
            /* NULL값은 DBNull로 반환합니다. */
            if (value == null) { return DBNull.Value; }
            try
            {
                return this.adapter.ConvertToString(value);
            }
            catch (Exception ek) { throw new ApiException("NumberValueCast", ek.Message); }
        }
    } // NumberValueCaster
} // HubSpotConnector
