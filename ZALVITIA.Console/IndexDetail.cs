/*
 * One column of an index: its name, its position within the index, and the descending and included
 * flags from the IndexSchema row, plus a link back to the owning index. The inherited name
 * properties are not set.
 */
using System;

namespace ZALVITIA.Console
{
	class IndexDetail : BaseDefinition
	{
		#region Properties

		public IndexDefinition Index { get; protected set; }

		public string ColumnName { get; protected set; }

		public bool IsDescending { get; protected set; }

		public bool IsIncluded { get; protected set; }

		public int OrdinalPosition { get; protected set; }

		#endregion

		#region Constructors

		public IndexDetail(
			IndexDefinition id,
			IndexSchema ixs)
		{
			Index = id;
			ColumnName = ixs.ColumnName;
			IsDescending = ixs.IsDescending;
			IsIncluded = ixs.IsIncluded;
			OrdinalPosition = ixs.OrdinalPosition;
		}

		#endregion
	}
}
