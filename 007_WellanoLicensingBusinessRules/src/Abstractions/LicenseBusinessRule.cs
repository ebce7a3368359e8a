/*
 * Gives every rule a shared base that stores the explanation and property names once and leaves
 * Evaluate to subclasses. Subclasses report each outcome through the protected setters of Message
 * and IsViolated. Two abstract subclasses fix ViolationCanBeIgnored: false for required rules,
 * true for optional ones. A concrete rule therefore chooses its severity by the class it derives
 * from.
 */
namespace Wellano.Licensing.BusinessRules.Abstractions {
    public abstract class LicenseBusinessRule : ILicenseBusinessRule {
        /// <summary>
        /// Because propertyNames is params, a rule that passes no names gets an empty array, not
        /// null.
        /// </summary>
        protected LicenseBusinessRule(string explanation, params string[] propertyNames) {
            Explanation = explanation;
            PropertyNames = propertyNames;
        }

        public string Explanation { get; }

        public string[] PropertyNames { get; }

        public string Message { get; protected set; }

        public bool IsViolated { get; protected set; }

        public abstract bool ViolationCanBeIgnored { get; }

        public abstract void Evaluate(ProductLicense license);
    }

    /// <summary>
    /// A rule whose violation makes the license invalid.
    /// </summary>
    public abstract class RequiredLicenseBusinessRule : LicenseBusinessRule {
        protected RequiredLicenseBusinessRule(string explanation, params string[] propertyNames)
            : base(explanation, propertyNames) {
        }

        public override bool ViolationCanBeIgnored => false;
    }

    /// <summary>
    /// A rule whose violation is only a warning.
    /// </summary>
    public abstract class OptionalLicenseBusinessRule : LicenseBusinessRule {
        protected OptionalLicenseBusinessRule(string explanation, params string[] propertyNames)
            : base(explanation, propertyNames) {
        }

        public override bool ViolationCanBeIgnored => true;
    }
}
