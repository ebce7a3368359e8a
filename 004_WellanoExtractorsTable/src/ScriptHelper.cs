/*
 * Runs a where clause through a script evaluator and reports whether evaluation changed it. On
 * null, empty or unchanged input, evaluated gets the input unchanged and the method returns false.
 */
using Wellano.Extractors.Scripting;

namespace Wellano.Extractors.Table
{
    internal static class ScriptHelper
    {
        public static bool TryScriptEvaluateWhereClause(string where, out string evaluated)
        {
            if (string.IsNullOrEmpty(where))
            {
                evaluated = where;
                return false;
            }

            XtractScriptEvaluator scriptEvaluator = new XtractScriptEvaluator().Initialize(); // Creates a new XtractScriptEvaluator instance
            string result = scriptEvaluator.Eval(where);
            // string.Equals is ordinal, so any difference, even in letter case, counts as
            // evaluated.
            if (!result.Equals(where))
            {
                evaluated = result;
                return true;
            }

            evaluated = where;
            return false;
        }
    }
}
