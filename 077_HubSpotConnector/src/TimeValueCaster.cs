using System;
using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // time 타입 변환한다.
    internal sealed class TimeValueCaster : XB
    {
        /// <summary>
        /// Null becomes DBNull. A custom format from the mapping overrides the default
        /// "HH:mm:ss.fff".
        /// </summary>
        public object ConvertValue(object value, WriteOptions mappingTable) // 값 변환용 함수
        {
            /* NULL값은 DBNull로 반환합니다. */
            if (value == null) { return DBNull.Value; }

            // 기본 형식
            string format = "HH:mm:ss.fff";

            /* 출력 형식을 설정합니다.
               데이터 형식은 대소문자가 구분됩니다.
               외부 형식이 설정되지 않은 경우, 기본값을 사용합니다. */
            if (StringHelper.Qj(mappingTable.U) == false)
            {
                // 출력 형식 문자열을 설정합니다.
                format = mappingTable.U;
            } // 형식 문자열 교체

            // 변환(시간) 함수를 호출합니다.
            if (value is TimeSpan)
            {
                // Ticks를 읽어 날짜 객체를 할당합니다.
                var date = new DateValue(((TimeSpan)value).Ticks); // 날짜 클래스 할당
                // A TimeSpan's ticks become a DateValue. For example, 1 hour 30 min is
                // 54,000,000,000 ticks, formatted as "01:30:00.000" with the default.
                return date.w(format, mappingTable.bgf);
            }
            else if (value is DateValue) { return ((DateValue)value).w(format, mappingTable.bgf); }
            else if (value is kU) { return value.ToString(); }
            /* 예상치 못한 타입은 문제가 발생하니 구분하여 예외를 발생합니다.  */
            throw new ApiException("TimeValueCast", "The column type() is not the same as the object type(" + value.GetType().Name + ")");
        } // ConvertValue
    } // TimeValueCaster
} // HubSpotConnector
