/*
 * Base for the table-reading function module wrappers: each subclass recognizes its module,
 * declares or checks the RFC signature, and fills the field selection and WHERE tables. The static
 * New methods try the known subclasses in a fixed order. They return the first that accepts the
 * function, with its RfcFunction set, or null when none does. LengthFactor doubles every character
 * length on Unicode systems.
 */
using System;
using System.Collections.Generic;
using ERPConnect;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
	internal abstract class TableFunction
	{
		internal RFCFunction RfcFunction { get; private set; }

		protected int LengthFactor { get; }

		protected TableFunction(bool isUnicode)
		{
			LengthFactor = isUnicode ? 2 : 1;
		}

		protected RFCTableColumnCollection CreateRfcDbOpts()
		{
			RFCTableColumnCollection rfcTableColumnCollection = new RFCTableColumnCollection();
			rfcTableColumnCollection.Add("TEXT", checked(72 * LengthFactor), RFCTYPE.CHAR);
			return rfcTableColumnCollection;
		}

		protected RFCTableColumnCollection CreateDataColumns(int width)
		{
			RFCTableColumnCollection rfcTableColumnCollection = new RFCTableColumnCollection();
			rfcTableColumnCollection.Add("WA", checked(width * LengthFactor), RFCTYPE.BYTE);
			return rfcTableColumnCollection;
		}

		/// <summary>
		/// Order matters because the first wrapper that accepts a function wins. The compression
		/// wrapper is offered only when legacy is true.
		/// </summary>
		private static IEnumerable<TableFunction> GetAvailableFunctions(bool isUnicode, bool legacy)
		{
			yield return new ValbetiaReadTableFunction(isUnicode);
			yield return new ValbetiaReadTableZFunction(isUnicode);
			yield return new RfcStreamReadTableFunction(isUnicode);
			yield return new RfcReadTableFunction(isUnicode);
			yield return new RfcReadTable2Function(isUnicode);
			if (legacy)
			{
				yield return new CompressionFunction(isUnicode);
			}
		}

		/// <summary>
		/// Matches by module name through TryAddSignature, and the connection must be open.
		/// </summary>
		internal static TableFunction New(IR3Connection connection, string name, bool legacy)
		{
			RFCFunction rfcFunction = new RFCFunction(connection, name);
			bool flag = IsUnicode(connection);
			if (!connection.IsOpen)
			{
				throw new ConnectionNotOpenException();
			}
			foreach (TableFunction availableFunction in GetAvailableFunctions(flag, legacy))
			{
				if (availableFunction.TryAddSignature(rfcFunction))
				{
					availableFunction.RfcFunction = rfcFunction;
					return availableFunction;
				}
			}
			return null;
		}

		/// <summary>
		/// For a function whose signature is already present, each wrapper checks it with
		/// CheckAndFixSignature, which can switch data columns to BYTE.
		/// </summary>
		internal static TableFunction New(RFCFunction rfcFunction, bool legacy)
		{
			bool flag = IsUnicode(rfcFunction.Connection);
			foreach (TableFunction availableFunction in GetAvailableFunctions(flag, legacy))
			{
				if (availableFunction.CheckAndFixSignature(rfcFunction))
				{
					availableFunction.RfcFunction = rfcFunction;
					return availableFunction;
				}
			}
			return null;
		}

		private static bool IsUnicode(IR3Connection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			if (!connection.IsOpen)
			{
				throw new ConnectionNotOpenException();
			}
			return connection.IsUnicode;
		}

		internal static void AppendDbOptions(RFCStructureCollection optionRows, string where)
		{
			// Previous rows are cleared, then each piece from WhereToken.WhereToOptions goes into
			// the first column of a new row. In tables built by CreateRfcDbOpts, that column is
			// TEXT, 72 times LengthFactor wide.
			optionRows.Clear();
			foreach (string item in WhereToken.WhereToOptions(where))
			{
				RFCStructure rFCStructure = optionRows.Add();
				rFCStructure[0] = item;
			}
		}

		protected abstract bool TryAddSignature(RFCFunction rfcFunction);

		protected abstract bool CheckAndFixSignature(RFCFunction rfcFunction);

		internal abstract RfcExtractorBase<TableExtractionDefinition> NewExtractor(IR3Connection connection, TableExtractionDefinition definition);

		internal abstract void SelectFields(IEnumerable<TableField> selection);

		internal abstract void SetWhereClause(string where);
	}
}
