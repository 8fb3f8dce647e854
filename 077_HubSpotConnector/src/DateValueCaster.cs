using System;
using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // date 타입 변환한다.
    internal sealed class DateValueCaster : XB
    {
        /// <summary>
        /// Null becomes DBNull. Only the date part is written by default, "yyyy-MM-dd", unless the
        /// mapping supplies a format.
        /// </summary>
        public object ConvertValue(object value, WriteOptions mappingTable) // 값 변환용 함수
        {
            /* NULL값은 DBNull로 반환합니다. */
            if (value == null) { return DBNull.Value; }

            // 기본 형식
            string format = "yyyy-MM-dd";

            /* 출력 형식을 설정합니다.
               데이터 형식은 대소문자가 구분됩니다.
               외부 형식이 설정되지 않은 경우, 기본값을 사용합니다. */
            if (StringHelper.Qj(mappingTable.U) == false)
            {
                // 출력 형식 문자열을 설정합니다.
                format = mappingTable.U;
            } // 형식 문자열 교체

            // 변환(시간) 함수를 호출합니다.
            if (value is DateTime)
            {
                // Ticks를 읽어 날짜 객체를 할당합니다.
                var date = new DateValue(((DateTime)value).Ticks); // 날짜 클래스 할당
                // DateTime is rewrapped by ticks, so the same formatter handles both accepted
                // types.
                return date.w(format, mappingTable.bgf);
            }
            // 형식(포인터)이 같은 경우에는 그대로 형변환합니다.
            else if (value is DateValue) { return ((DateValue)value).w(format, mappingTable.bgf); }
            /* 예상치 못한 타입은 문제가 발생하니 구분하여 예외를 발생합니다. */
            throw new ApiException("DateValueCast", "The column type() is not the same as the object type(" + value.GetType().Name + ")");
        } // ConvertValue
    } // DateValueCaster
} // HubSpotConnector
