/*
 * Names SQL Server column data types, one member per type, spelled close to the T-SQL type names,
 * such as nVarchar for nvarchar and Sql_Variant for sql_variant.
 */
namespace ZALVITIA.Console
{
    internal enum ColumnType
    {
        BigInt,
        Binary,
        Bit,
        Char,
        Date,
        DateTime,
        DateTime2,
        DateTimeOffset,
        Decimal,
        DoublePrecision,
        Float,
        Image,
        Int,
        Money,
        nChar,
        nText,
        Numeric,
        nVarchar,
        Real,
        SmallDateTime,
        SmallInt,
        SmallMoney,
        Sql_Variant,
        Text,
        Time,
        Timestamp,
        TinyInt,
        UniqueIdentifier,
        VarBinary,
        VarChar,
        Xml
    }
}
