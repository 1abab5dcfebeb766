/*
 * Describes one table column built from a ColumnSchema row and renders its SQL Server type as a
 * fluent column-type call string. The constructor copies the row's names, sizes and flags, reads
 * nullability from the text flag, and finds primary-key status by searching the parent table's
 * primary-key constraints. Those constraints must therefore already be in the table when the
 * column is created, or IsPrimaryKey comes out false.
 */
using System;
using System.Linq;

namespace ZALVITIA.Console
{
	class ColumnDefinition : BaseDefinition
	{
		#region Properties

		public string ColumnName { get; protected set; }

		public string DefaultValue { get; protected set; }

		public bool IsIdentity { get; protected set; }

		public bool IsNullable { get; protected set; }

		public bool IsPrimaryKey { get; protected set; }

		public int OrdinalPosition { get; protected set; }

		public int Precision { get; protected set; }

		public int Scale { get; protected set; }

		public int Size { get; protected set; }

		public TableDefinition Table { get; protected set; }

		public ColumnType Type { get; protected set; }

		#endregion

		#region Constructors

		public ColumnDefinition(
			TableDefinition td,
			ColumnSchema cs)
		{
			Table = td;

			CatalogName = cs.CatalogName;
			SchemaName = cs.SchemaName;
			TableName = cs.TableName;

			ColumnName = cs.ColumnName;
			DefaultValue = cs.ColumnDefault;
			IsIdentity = cs.IsIdentity;
			IsNullable = GetColumnIsNullable(cs);
			// This runs after Table and ColumnName are assigned because it reads both. Moving it
			// earlier would search a null table or compare against a null name.
			IsPrimaryKey = GetColumnIsPrimaryKey();
			OrdinalPosition = cs.OrdinalPosition;
			Precision = cs.NumericPrecision;
			Scale = cs.NumericScale;
			Size = cs.CharacterMaximumLength;
			Type = cs.ColumnType;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Maps Type to a method-call suffix, inserting Size, Precision or Scale where the type
		/// takes them. For example, Decimal with precision 18 and scale 2 gives ".AsDecimal(18,2)".
		/// A Size of -1, which SQL Server reports for MAX-length columns, becomes Int32.MaxValue,
		/// so nvarchar(max) gives ".AsString(Int32.MaxValue)". Types without a direct call use
		/// AsCustom with the SQL type name, and any type not listed throws.
		/// </summary>
		public string GetTypeMSSQL()
		{
			switch (Type)
			{
				case ColumnType.BigInt: return ".AsInt64()";

				case ColumnType.Binary: return String.Format(".AsBinary({0})", Size);

				case ColumnType.Bit: return ".AsBoolean()";

				case ColumnType.Char: return String.Format(".AsFixedLengthAnsiString({0})", Size);

				case ColumnType.Date: return ".AsDate()";

				case ColumnType.DateTime: return ".AsDateTime()";

				case ColumnType.DateTime2: return ".AsCustom(\"DATETIME2\")";

				case ColumnType.DateTimeOffset: return ".AsDateTimeOffset()";

				case ColumnType.Decimal: return String.Format(".AsDecimal({0},{1})", Precision, Scale);

				case ColumnType.DoublePrecision: return ".AsDouble()";

				case ColumnType.Float: return ".AsDouble()";

				case ColumnType.Image: return ".AsCustom(\"IMAGE\")";

				case ColumnType.Int: return ".AsInt32()";

				case ColumnType.Money: return ".AsCurrency()";

				case ColumnType.nChar: return String.Format(".AsFixedLengthString({0})", Size);

				case ColumnType.nText: return ".AsCustom(\"NTEXT\")";

				case ColumnType.nVarchar: return Size == -1 ? ".AsString(Int32.MaxValue)" : String.Format(".AsString({0})", Size);

				case ColumnType.Numeric: return String.Format(".AsCustom(\"NUMERIC({0},{1})\")", Precision, Scale);

				case ColumnType.Real: return ".AsFloat()";

				case ColumnType.SmallDateTime: return ".AsCustom(\"SMALLDATETIME\")";

				case ColumnType.SmallInt: return ".AsInt16()";

				case ColumnType.SmallMoney: return ".AsCustom(\"SMALLMONEY\")";

				case ColumnType.Sql_Variant: return ".AsCustom(\"SQL_VARIANT\")";

				case ColumnType.Text: return ".AsCustom(\"TEXT\")";

				case ColumnType.Time: return ".AsTime()";

				case ColumnType.Timestamp: return ".AsCustom(\"TIMESTAMP\")";

				case ColumnType.TinyInt: return ".AsByte()";

				case ColumnType.UniqueIdentifier: return ".AsGuid()";

				case ColumnType.VarBinary: return Size == -1 ? ".AsBinary(Int32.MaxValue)" : String.Format(".AsBinary({0})", Size);

				case ColumnType.VarChar: return Size == -1 ? ".AsAnsiString(Int32.MaxValue)" : String.Format(".AsAnsiString({0})", Size);

				case ColumnType.Xml: return ".AsXml()";

				default: throw new Exception(String.Format("Invalid Column Type: {0}", Type));
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Only the text "YES", in any letter case, counts as nullable. "NO", null or any other
		/// value gives false.
		/// </summary>
		protected static bool GetColumnIsNullable(
			ColumnSchema cs)
		{
			return String.Compare(cs.IsNullable, "YES", true) == 0;
		}

		/// <summary>
		/// Returns true when any detail of any primary-key constraint on the table names this
		/// column. The name match is case-sensitive. If no primary key has been loaded yet, the
		/// result is false.
		/// </summary>
		protected bool GetColumnIsPrimaryKey()
		{
			foreach (ConstraintDefinition cd in Table.ConstraintDefinitions.Values.Where(x => (x.Type == ConstraintType.PrimaryKey)))
			{
				foreach (ConstraintDetail rd in cd.ConstraintDetails.Values)
				{
					if (rd.TableColumnName == ColumnName)
						return true;
				}
			}

			return false;
		}

		#endregion
	}
}
