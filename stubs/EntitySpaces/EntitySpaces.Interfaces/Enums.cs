// Stand-in for EntitySpaces.Interfaces: the enumerations the business objects use.
using System;

namespace EntitySpaces.Interfaces
{
	/// <summary>CLR type of a column, as the generated metadata and query items give it.</summary>
	public enum esSystemType
	{
		Unassigned,
		Boolean,
		Byte,
		ByteArray,
		DateTime,
		Decimal,
		Double,
		Guid,
		Int16,
		Int32,
		Int64,
		String
	}

	/// <summary>Whether loads and saves go through generated SQL or the proc_* stored procedures.</summary>
	public enum esSqlAccessType
	{
		DynamicSQL,
		StoredProcedure
	}

	/// <summary>How the text handed to Load/ExecuteScalar/ExecuteNonQuery is run.</summary>
	public enum esQueryType
	{
		/// <summary>Plain SQL text.</summary>
		Text,
		/// <summary>The name of a stored procedure.</summary>
		StoredProcedure,
		/// <summary>Plain SQL text.</summary>
		SQL,
		/// <summary>The name of the load-by-primary-key stored procedure.</summary>
		ByPrimaryKey,
		/// <summary>The name of a stored procedure that returns one row.</summary>
		SingleRow,
		/// <summary>Plain SQL text of a query.</summary>
		ByQuery
	}

	/// <summary>Joins a where item to the one before it.</summary>
	public enum esConjunction
	{
		And,
		Or,
		AND = And,
		OR = Or
	}

	public enum esParenthesis
	{
		Open,
		Close
	}

	public enum esOrderByDirection
	{
		Ascending,
		Descending
	}

	public enum esCastType
	{
		String
	}

	public enum esTransactionScopeOption
	{
		/// <summary>Commands run outside any transaction.</summary>
		None,
		/// <summary>Joins the current transaction, or starts one.</summary>
		Required,
		/// <summary>Always starts its own transaction.</summary>
		RequiresNew
	}
}
