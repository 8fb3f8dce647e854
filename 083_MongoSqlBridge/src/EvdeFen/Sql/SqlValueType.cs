/*
 * Tags the kind of a SQL value, with UNKNOWN as the zero value.
 */
namespace EvdeFen.Sql;

public enum SqlValueType
{
  UNKNOWN,
  NULL,
  STRING,
  BOOLEAN,
  NUMBER,
  DATETIME,
  BINARY,
  BYTE,
  INTEGER,
  SHORT,
  LONG,
  DECIMAL,
  FLOAT,
  CHAR,
  XML,
  INT64,
  DOUBLE,
  CUSTOM_SENSITIVE
}
