/*
 * Runs a paged table extraction through the function module that a CompressionFunction has
 * prepared. Run rejects unsupported options, then fills the export parameters and the FIELDS and
 * OPTIONS tables through that function wrapper. It calls the module repeatedly under a lock on the
 * connection, wraps each non-empty DATA package in a CompressionResult and hands it to the
 * caller's callback. One CompressionResult, built from the first package's FIELDS table, serves as
 * a template whose shallow copies carry every package. The loop stops on an empty package, a short
 * or final package, or the overall row limit.
 */
using ERPConnect;
using System;
using System.Threading;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Table
{
	internal sealed class CompressionExtractor : RfcExtractorBase<TableExtractionDefinition>
	{
		/// <summary>
		/// The prepared function whose exports and tables Run fills before each call and whose
		/// imports it reads afterwards.
		/// </summary>
		private readonly TableFunction tableFunction;

		protected override string LogSource => "CompressionExtractor";

		internal CompressionExtractor(IR3Connection connection, TableExtractionDefinition definition, CompressionFunction tableFunction)
			: base(connection, definition)
		{
			this.tableFunction = tableFunction ?? throw new ArgumentNullException("tableFunction");
		}

		/// <summary>
		/// Returns one flag for the whole selection because the module takes a single USEFIELDEXITS
		/// switch. The first selected field sets the flag, any later field that differs throws, and
		/// an empty selection yields false.
		/// </summary>
		private bool GetConversionRoutinesEnabled()
		{
			bool isFirst = true;
			bool enabled = false;
			foreach (TableField field in base.Definition.GetSingleTable().GetSelectedFields())
			{
				if (isFirst)
				{
					enabled = field.ConversionRoutineEnabled;
					isFirst = false;
				}
				else if (enabled != field.ConversionRoutineEnabled)
				{
					throw new InvalidOperationException("This function module does not support conversion routines for individual fields. Please use function module /VALBETIA/READ_TABLE, or enable conversion routines for all fields.");
				}
			}
			return enabled;
		}

		protected override void Run(Action<IResultTable> processResult, CancellationToken cancellationToken)
		{
			RFCFunction rfcFunction = tableFunction.RfcFunction;
			Log(LogLevel.Info, "Starting extraction - using function module " + rfcFunction.Name);
			Log(LogLevel.Warning, "Z_XTRACT_IS_TABLE_COMPRESSION is deprecated and will be out of support starting 31/12/2024.");
			SAPEncodingInfo encodingInfo = base.Connection.SAPEncodingInfo;
			// On NWRFC connections to a big-endian system, the FIELDS and OPTIONS tables are
			// filled again before every package after the first.
			bool refillsTables = ClientProtocol.NWRFC == base.Connection.Protocol && encodingInfo.IsBigEndian;
			if (base.Definition.UpdatesMetadata)
			{
				throw new InvalidOperationException("UpdatesMetadata is set but not supported");
			}
			if (base.Definition.AdjustsCurrencyDecimals)
			{
				throw new InvalidOperationException("Currency conversion is not supported for the selected function module");
			}
			string tableName = base.Definition.GetSingleTable().Name;
			Log(LogLevel.Info, "Extracting table " + tableName);
			int rowLimit = base.Definition.RowLimit;
			int packageSize = base.Definition.RowsPerPackage;
			bool conversionRoutinesEnabled = GetConversionRoutinesEnabled();
			RFCParameterCollection exports = rfcFunction.Exports;
			RFCTableCollection tables = rfcFunction.Tables;
			exports["QUERY_TABLE"].ParamValue = tableName;
			exports["PACKAGESIZE"].ParamValue = packageSize;
			RFCParameter rowCountParameter = exports["ROWCOUNT"];
			// With no package size, a single call fetches up to the row limit. For example,
			// PACKAGESIZE 0 with RowLimit 500 sends ROWCOUNT 500, while PACKAGESIZE 10000 sends
			// 10000.
			rowCountParameter.ParamValue = packageSize == 0 ? rowLimit : packageSize;
			tableFunction.SelectFields(base.Definition.GetSingleTable().GetSelectedFields());
			exports["USEFIELDEXITS"].ParamValue = conversionRoutinesEnabled ? "X" : " ";
			string whereClause = base.Definition.EffectiveWhereClause;
			Log(LogLevel.Debug, string.IsNullOrEmpty(whereClause) ? (FormattableString)$"WHERE clause is empty" : $"WHERE {whereClause}");
			tableFunction.SetWhereClause(whereClause);
			int totalRows = 0;
			int packageIndex = 0;
			CompressionResult template = null;
			int executionCount = 0;
			if (rowLimit != 0)
			{
				Log(LogLevel.Warning, $"Extraction is limited to {rowLimit:N0} rows in total");
			}
			while (true)
			{
				// When both limits are set, the last request shrinks so the total never passes
				// RowLimit. For example, with RowLimit 25000 and package size 10000, the third
				// call asks for the remaining 5000 rows.
				if (rowLimit != 0 && packageSize != 0)
				{
					int remainingRows = checked(rowLimit - totalRows);
					if (0 >= remainingRows)
					{
						Log(LogLevel.Warning, $"Reached total limit of {rowLimit:N0} rows (stopping to fetch packages)");
						break;
					}
					if (packageSize > remainingRows)
					{
						rowCountParameter.ParamValue = remainingRows;
						Log(LogLevel.Warning, $"Reducing package limit to {rowCountParameter.ParamValue:N0} rows (enforcing total limit of {rowLimit:N0} rows)");
					}
				}
				if (refillsTables && 0 < packageIndex)
				{
					tableFunction.SelectFields(base.Definition.GetSingleTable().GetSelectedFields());
					tableFunction.SetWhereClause(whereClause);
				}
				cancellationToken.ThrowIfCancellationRequested();
				Log(LogLevel.Debug, $"Fetching package #{checked(packageIndex + 1):N0} (limit {rowCountParameter.ParamValue:N0})");
				// Calls on the shared connection object are serialized, including the close and
				// reopen steps below.
				lock (base.Connection)
				{
					if (executionCount > 12)
					{
						base.Connection.Close();
						base.Connection.Open();
						executionCount = 0;
					}
					try
					{
						rfcFunction.Execute();
						string returnCode = (string)rfcFunction.Imports["RETURN"].ParamValue;
						switch (returnCode)
						{
							// Code 010 reopens the connection and repeats the call once; the
							// RETURN of the repeated call is not examined.
							case "010":
								Log(LogLevel.Debug, "Subroutine pool will be recycled to save SAP resources");
								base.Connection.Close();
								base.Connection.Open();
								rfcFunction.Execute();
								break;
							case "052":
								Log(LogLevel.Error, "Syntax error in WHERE clause: '" + whereClause + "'");
								throw new Exception("Extraction aborted due to syntax error");
							case "000":
								break;
							default:
								Log(LogLevel.Warning, "SAP returned " + returnCode);
								break;
						}
					}
					catch (ABAPProgramException exception)
					{
						if ("NOT_AUTHORIZED".Equals(exception.ABAPException, StringComparison.OrdinalIgnoreCase))
						{
							throw new NotAuthorizedException("You are not authorized to read table '" + tableName + "'", exception);
						}
						throw;
					}
				}
				int recordCount = (int)rfcFunction.Imports["RECCOUNT"].ParamValue;
				RFCStructureCollection dataRows = tables["DATA"].Rows;
				int dataRowsCount = dataRows.Count;
				// If either count is zero, the extraction ends without calling processResult for
				// that package.
				if (recordCount == 0 || dataRowsCount == 0)
				{
					Log(LogLevel.Debug, "No more data available");
					break;
				}
				Log(LogLevel.Debug, $"Received package #{checked(packageIndex + 1):N0} ({recordCount:N0} rows)");
				// The column layout comes from the FIELDS table of the first non-empty package and
				// from the byte width of DATA's single column. It is reused for every later
				// package.
				if (template == null)
				{
					template = new CompressionResult(tables["FIELDS"], encodingInfo.GetEncoding(), tables["DATA"].Columns[0].Length, conversionRoutinesEnabled);
				}
				CompressionResult result = template.ShallowCopy();
				// RECLEN is doubled on Unicode connections to match the byte layout that
				// CompressionResult reads, so RECLEN 120 becomes 240.
				int recordLength = (int)rfcFunction.Imports["RECLEN"].ParamValue;
				if (base.Connection.IsUnicode)
				{
					recordLength = checked(recordLength * 2);
				}
				result.SetRfcRows(dataRows, recordCount, recordLength);
				processResult(result);
				totalRows = checked(totalRows + recordCount);
				bool hasMore = AbapString.ParseBoolean((string)rfcFunction.Imports["MORE"].ParamValue);
				// A package smaller than the requested package size also ends the loop, as does a
				// zero package size (the single-call case), even if MORE is set.
				if (!hasMore || packageSize == 0 || packageSize > recordCount)
				{
					Log(LogLevel.Debug, "This was the last package");
					break;
				}
				rfcFunction.Tables["DATA"].NewRows();
				packageIndex = checked(packageIndex + 1);
			}
			Log(LogLevel.Info, $"Extraction finished - received {totalRows:N0} rows in total");
		}
	}
}
