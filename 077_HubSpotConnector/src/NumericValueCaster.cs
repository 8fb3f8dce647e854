using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // 숫자형 타입 변환한다.
    internal sealed class NumericValueCaster : XB
    {
        tzH valueReader; // 값 변환기 (객체)
        int targetType; // 값 변환하려는 타입
        public NumericValueCaster(int type)
        {
            this.valueReader = new tzH(); // 객체 할당
            this.targetType = type;
        } // 생성자 함수

        /// <summary>
        /// Unlike the text casters, null stays null here rather than becoming DBNull.
        /// </summary>
        public object ConvertValue(object value, WriteOptions mappingTable) // 값 변환용 함수
        {
            /* NULL값은 그대로 반환합니다. */
            if (value == null) { return null; }

            // 타입을 참조하여 적합한 형으로 변환합니다.
            switch (this.targetType)
            {
                // INT 타입 변환
                case ColumnValueCasterFactory.INT: return this.valueReader.GetValueAsInt(value, 0);
                case ColumnValueCasterFactory.BIGINT: return this.valueReader.GetValueAsLong(value, 0);
                case ColumnValueCasterFactory.TINYINT: return this.valueReader.GetValueAsByte(value, 0);
                case ColumnValueCasterFactory.SMALLINT: return this.valueReader.GetValueAsShort(value, 0);
                case ColumnValueCasterFactory.REAL: return this.valueReader.GetValueAsFloat(value, 0);
                case ColumnValueCasterFactory.DOUBLE: return this.valueReader.GetValueAsDouble(value, 0);
                // CURRENCY shares DECIMAL's conversion, so money values are written as decimal.
                case ColumnValueCasterFactory.CURRENCY:
                case ColumnValueCasterFactory.DECIMAL: return this.valueReader.GetValueAsDecimal(value, 0);
                /* 예상치 못한 타입은 문제가 발생하니 구분하여 예외를 발생합니다. */
                default: throw new ApiException("NumericValueCast", "The column type() is not the same as the object type(" + value.GetType().Name + ")");
            }
        } // ConvertValue
    } // NumericValueCaster
} // HubSpotConnector
