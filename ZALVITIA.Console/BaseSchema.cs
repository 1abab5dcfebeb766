/*
 * Static converters turn raw schema-query cell values into typed fields for the schema row classes
 * that inherit from this one. The numeric and boolean converters map DBNull to zero or false, and
 * the string converter maps it to an empty string. The enum converters strip spaces and parse
 * case-insensitively, so a two-word value matches a one-word member spelled without the space.
 */
using System;

using ZALVITIA.Data.BusinessObjects;

namespace ZALVITIA.Console
{
    internal class BaseSchema
    {
        public static bool ConvertToBoolean(object o)
        {
            // Convert.ToBoolean(0) is false; other values follow Convert's rules, so nonzero
            // numbers give true.
            return Convert.IsDBNull(o) ? Convert.ToBoolean(0) : Convert.ToBoolean(o);
        }

        public static byte ConvertToByte(object o)
        {
            return Convert.IsDBNull(o) ? Convert.ToByte(0) : Convert.ToByte(o);
        }

        public static ColumnType ConvertToColumnType(object o)
        {
            // There is no DBNull case here: DBNull.ToString() gives an empty string, which
            // Enum.Parse rejects with an exception.
            return (ColumnType)Enum.Parse(typeof(ColumnType), o.ToString().Replace(" ", ""), true);
        }

        public static ConstraintType ConvertToConstraintType(object o)
        {
            return (ConstraintType)Enum.Parse(typeof(ConstraintType), o.ToString().Replace(" ", ""), true);
        }

        public static IndexType ConvertToIndexType(object o)
        {
            return (IndexType)Enum.Parse(typeof(IndexType), o.ToString().Replace(" ", ""), true);
        }

        public static short ConvertToInt16(object o)
        {
            return Convert.IsDBNull(o) ? Convert.ToInt16(0) : Convert.ToInt16(o);
        }

        public static int ConvertToInt32(object o)
        {
            return Convert.IsDBNull(o) ? Convert.ToInt32(0) : Convert.ToInt32(o);
        }

        public static string ConvertToString(object o)
        {
            return Convert.IsDBNull(o) ? "" : Convert.ToString(o);
        }

        public static TableType ConvertToTableType(object o)
        {
            return (TableType)Enum.Parse(typeof(TableType), o.ToString().Replace(" ", ""), true);
        }
    }
}
