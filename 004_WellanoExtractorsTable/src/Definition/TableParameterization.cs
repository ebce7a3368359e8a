/*
 * Exposes a table extraction definition's settings as runtime parameters and writes supplied
 * values back into it. Three fixed scalars (rows per package, row limit and WHERE text) form the
 * static set. Custom parameters sit in a separate set, and one string parameter per table view
 * parameter is built on each read. ApplyParameterValues sets the two numbers and the WHERE text.
 * It then either substitutes values into that text or passes them to the where blocks, and last
 * fills the view parameters. Text substitution matches custom parameters by name, so only those
 * stored through SetParameters get replaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Table.Definition {

	public readonly struct TableParameterization : IComplexParameterizableObject {
		readonly ScalarRuntimeParameter packageSize;
		readonly ScalarRuntimeParameter rows;
		readonly ScalarRuntimeParameter whereClause;
		/// <summary>
		/// Static set: the three scalars the constructor creates.
		/// </summary>
		readonly ComplexRuntimeParameterSet cg;
		/// <summary>
		/// Custom set: starts empty and is refilled by SetParameters.
		/// </summary>
		readonly ComplexRuntimeParameterSet ch;
		readonly TableExtractionDefinition definition;

		public bool SupportsScalarParameters => true;
		public bool SupportsBinaryParameters => false;
		public bool SupportsRecordParameters => false;
		public bool SupportsListParameters => true;

		public ComplexRuntimeParameterSet StaticExtractionParameters => cg;

		public ComplexRuntimeParameterSet DynamicExtractionParameters {
			get {
				var parameters = new ComplexRuntimeParameterSet();
				// With a null definition or null Tables this loops over an empty list, so the
				// result is an empty set.
				foreach (var table in definition?.Tables ?? new NamedList<Table>())
					foreach (var view in table.ViewParameters)
						parameters.Add(new ScalarRuntimeParameter(view.Name, RuntimeParameterType.String));
				return parameters;
			}
		}

		public ComplexRuntimeParameterSet CustomParameters => ch;

		bool IsWhereTextEditor {
			get {
				// True only when no blocks exist and clause text does; ApplyParameterValues then
				// substitutes into the text instead of the blocks.
				bool noWhereBlocks = definition.WhereBlocks.Count == 0;
				return noWhereBlocks && !string.IsNullOrEmpty(definition.WhereClause);
			}
		}

		public TableParameterization(TableExtractionDefinition definition) {
			this.definition = definition;
			// The lambdas capture the definition and read its value when invoked, not at
			// construction.
			packageSize = ScalarRuntimeParameter.NewNumber(nameof(packageSize), "Rows per package", () => definition.RowsPerPackage);
			rows = ScalarRuntimeParameter.NewNumber(nameof(rows), "Total rows limit", () => definition.RowLimit);
			whereClause = ScalarRuntimeParameter.NewString(nameof(whereClause), "ABAP SQL WHERE clause", () => definition.EffectiveWhereClause);

			cg = [packageSize, rows, whereClause];
			ch = [];
		}

		/// <summary>
		/// Static parameters are made fresh for the new definition, while custom parameters come
		/// from CopyDeep of the template's set.
		/// </summary>
		public TableParameterization(in TableExtractionDefinition definition, in TableParameterization template) : this(definition) {
			var originalParameters = template.CustomParameters;
			var copiedParameters = originalParameters.CopyDeep();
			SetParameters(in copiedParameters);
		}

		public void ReplaceSelectionParameterReferences() {
			definition.WhereBlocks.ReplaceSelectionParameterReferences(CustomParameters);
		}

		public void SetParameters(in ComplexRuntimeParameterSet complexRuntimeParameters) {
			// Clearing first makes the call replace the custom set rather than merge into it.
			CustomParameters.Clear();
			foreach (RuntimeParameter parameter in complexRuntimeParameters)
				CustomParameters.Add(parameter);

			ReplaceSelectionParameterReferences();
		}

		public void ApplyViewParameterValues(Func<RuntimeParameter, object> provideValue, ILog log) {
			if (definition.Tables == null) return;

			foreach (var table in definition.Tables)
				foreach (var view in table.ViewParameters) {
					var sParameter = new ScalarRuntimeParameter(view.Name, RuntimeParameterType.String);
					var paramValue = provideValue(sParameter);
					// The as cast stores null for any non-string value.
					view.Value = paramValue as string;
				}
		}

		public void ApplyCustomParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) {
			definition.WhereBlocks.ApplyParameterValues(provideValue, logger);
		}

		public void ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) {
			// A setting changes only when the provider returns a Number; any other result keeps
			// the existing value.
			var ppValue = provideValue(packageSize);
			if (ppValue is Number ppNumber)
				definition.RowsPerPackage = (int)ppNumber;

			ppValue = provideValue(rows);
			if (ppValue is Number rowNumber)
				definition.RowLimit = (int)rowNumber;

			// A null or non-string result keeps the current clause. The clause is set before the
			// mode check, so supplied text counts toward IsWhereTextEditor.
			string whereClauseValue = provideValue(whereClause) as string;
			if (whereClauseValue != null)
				definition.WhereClause = whereClauseValue;

			if (IsWhereTextEditor)
				ParseWhereClause(provideValue);
			else
				ApplyCustomParameterValues(provideValue, logger);

			ApplyViewParameterValues(provideValue, logger);
		}

		private void ParseWhereClause(in Func<RuntimeParameter, object> provideValue) {
			var whereParamList = definition.ParseWhereParams();
			string where = definition.WhereClause;
			int start = 0;
			var newWhereBuilder = new StringBuilder();

			foreach (var param in whereParamList) {
				// Copies the text before the marker and skips the character just before param.idx.
				// For "A = @p" with idx 5 and name "p", Substring(0, 4) yields "A = " and start
				// becomes 6.
				newWhereBuilder.Append(where.Substring(start, param.idx - start - 1));

				// Names not in the custom set are written back as @name, leaving the placeholder
				// in place.
				if (!CustomParameters.TryGetValue(param.name, out RuntimeParameter rParam))
					newWhereBuilder.Append($"@{param.name}");
				else {
					var value = provideValue(rParam);

					// Values are quoted, with embedded quotes doubled. Numbers use invariant
					// culture, and string lists become a comma-joined quoted list. A null value
					// falls to the last branch and renders as ''.
					newWhereBuilder.Append(value switch {
						string s => $"'{EscapeLiteral(s)}'",
						bool b => (b ? AbapBool.True : AbapBool.False) ?? "",
						Number n => "'" + n.ToString(CultureInfo.InvariantCulture) + "'",
						IEnumerable<string> list => ParseList(list),
						_ => $"'{EscapeLiteral(value?.ToString())}'",
					});
				}
				start = param.idx + param.name.Length;
			}
			// When the last parameter ends the text, start equals the length and Substring returns
			// empty.
			if (start <= where.Length)
				newWhereBuilder.Append(where.Substring(start));

			definition.WhereClause = newWhereBuilder.ToString();
		}

		/// <summary>
		/// "it's" becomes "it''s"; null stays null.
		/// </summary>
		private static string EscapeLiteral(string value) => value?.Replace("'", "''");

		private static string ParseList(IEnumerable<string> list) {
			var strList = list.ToList();
			
			// An empty list gives empty text, not ''.
			if (strList.Count == 0)
				return "";

			// ["a", "b'c"] becomes 'a','b''c'.
			return "'" + string.Join("','", strList.Select(EscapeLiteral)) + "'";
		}

		/// <summary>
		/// The explicit interface members forward to the public methods of the same name.
		/// </summary>
		void IComplexParameterizableObject.SetParameters(in ComplexRuntimeParameterSet runtimeParameters) => SetParameters(in runtimeParameters);
		void IComplexParameterizableObject.ApplyCustomParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) => ApplyCustomParameterValues(in provideValue, in logger);
		void IComplexParameterizableObject.ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) => ApplyParameterValues(in provideValue, in logger);
	}
}
