namespace Wellano.Licensing.BusinessRules.Abstractions {
    /// <summary>
    /// A rule that a <see cref="ProductLicense"/> of some kind must or should satisfy.
    /// </summary>
    public interface ILicenseBusinessRule {
        /// <summary>
        /// The fixed text of the rule.
        /// </summary>
        string Explanation { get; }

        /// <summary>
        /// The names of the <see cref="ProductLicense"/> members the rule looks at.
        /// </summary>
        string[] PropertyNames { get; }

        /// <summary>
        /// The text for the license last evaluated.
        /// </summary>
        string Message { get; }

        bool IsViolated { get; }

        /// <summary>
        /// True for optional rules: a violation is a warning, not an error.
        /// </summary>
        bool ViolationCanBeIgnored { get; }

        void Evaluate(ProductLicense license);
    }
}
