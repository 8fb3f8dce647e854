using EvdeFen.Sql;

/**************************************************************************************************/

namespace HubSpotConnector
{
    // 열 타입 컨버터 할당기
    internal sealed class ColumnValueCasterFactory
    {
        // 열 데이터 타입 값
        internal const int BOOLEAN = 3;
        internal const int DATE = 5;
        internal const int TIMESTAMP = 6;
        internal const int DECIMAL = 7;
        internal const int DOUBLE = 8;
        internal const int UUID = 9;
        internal const int SMALLINT = 10;
        internal const int INT = 11;
        internal const int BIGINT = 12;
        internal const int TINYINT = 14;
        internal const int REAL = 15;
        internal const int VARCHAR = 16;
        internal const int TIME = 17;
        internal const int CURRENCY = 21;
        internal const int TEXT = 23;

        // CreateCaster
        // 값 변환 객체를 할당합니다.
        public static XB CreateCaster(ColumnInfo srcColumn, ColumnInfo destColumn, WriteOptions mappingTable, DataAdapter converter)
        {
            // The caster depends on both the source and destination types. Null means values are
            // passed through unconverted.
            int type = srcColumn.GetDataType();
            int destType = destColumn.GetDataType();

            switch (type)
            {
                case TIMESTAMP: // TIMESTAMP 타입입니다.
                                // varchar나 text는 값을 문자열로 변환하는 변환기를 반환합니다. 그렇지 않으면 NULL을 반환합니다.
                    return (destType == VARCHAR || destType == TEXT) ? new TimestampValueCaster() : null;
                case TIME: // TIME 타입입니다.
                           // varchar나 text는 값을 문자열로 변환하는 변환기를 반환합니다. 그렇지 않으면 NULL을 반환합니다.
                    return (destType == VARCHAR || destType == TEXT) ? new TimeValueCaster() : null;
                case DATE: // DATE 타입입니다.
                           // varchar나 text는 값을 문자열로 변환하는 변환기를 반환합니다. 그렇지 않으면 NULL을 반환합니다.
                    return (destType == VARCHAR || destType == TEXT) ? new DateValueCaster() : null;
                case INT:
                case BIGINT:
                case TINYINT:
                case SMALLINT:
                case REAL:
                case DOUBLE:
                case DECIMAL:
                case BOOLEAN:
                case CURRENCY: // INT, BIGINT, TINYINT, SMALLINT, REAL, DOUBLE, DECIMAL, BOOLEAN, CURRENCY 타입입니다.
                               // varchar나 text는 값을 캐스팅합니다.
                    if (destType == VARCHAR || destType == TEXT) { return new NumberValueCaster(converter); }
                    // 본질 타입을 확인합니다. 둘의, 타입이 같다면 굳이 형변환 할 필요가 없으니 NULL을 반환합니다.
                    else if (type == destType) { return null; }
                    // 각각 다른 타입이라면 대상 타입이 숫자값이여야 하니 참조하여 각각 다른 타입으로 형변환 하는 함수를 반환합니다.
                    else if (destType == INT || destType == BIGINT || destType == TINYINT || destType == SMALLINT || destType == REAL || destType == DOUBLE || destType == DECIMAL || destType == CURRENCY) { return new NumericValueCaster(destType); }
                    return null;
                case UUID:
                    // varchar나 text는 VARCHAR 타입으로 값을 캐스팅합니다.
                    if (destType == VARCHAR || destType == TEXT) { return new Uuid2VarcharCaster(converter); }
                    return null;
                default:
                    return null;
            }
        } // CreateCaster
    } // ColumnValueCasterFactory
} // HubSpotConnector
