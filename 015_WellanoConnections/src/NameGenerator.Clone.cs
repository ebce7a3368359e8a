namespace Wellano.Connections
{
    public partial class NameGenerator
    {
        /// <summary>
        /// A copy with the same settings, sharing the script evaluator.
        /// </summary>
        public object Clone() => new NameGenerator(this);
    }
}
