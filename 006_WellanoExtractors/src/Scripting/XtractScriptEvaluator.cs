using System.Text.RegularExpressions;
using DynamicExpresso;

namespace Wellano.Extractors.Scripting
{
    /// <summary>
    /// Evaluates the scripts embedded in a text as #{ expression }# with a C# expression
    /// interpreter; subclasses add variables in InitializeInternal.
    /// </summary>
    public class XtractScriptEvaluator
    {
        private static readonly Regex Script = new(@"#\{(.*?)\}#", RegexOptions.Singleline);

        protected Interpreter Interpreter { get; private set; }

        public XtractScriptEvaluator Initialize()
        {
            Interpreter = new Interpreter();
            InitializeInternal();
            return this;
        }

        protected virtual void InitializeInternal()
        {
        }

        /// <summary>
        /// Text without scripts comes back unchanged; each script is replaced by its value.
        /// </summary>
        public string Eval(string text) =>
            Script.Replace(text, m => System.Convert.ToString(Interpreter.Eval(m.Groups[1].Value), System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// A definition whose texts may hold scripts; true when evaluating them changed something.
    /// </summary>
    public interface IScriptSupport
    {
        bool TryEvaluateScript();
    }
}
