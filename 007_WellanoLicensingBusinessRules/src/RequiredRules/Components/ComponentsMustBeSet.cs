/*
 * Required rule that fails a license whose Components collection is null or empty; its message is
 * copied from the explanation in the constructor.
 */
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.RequiredRules.Components {
    /// <summary>
    /// <para>
    /// Ensures that the license contains any components.
    /// </para>
    /// </summary>
    public class ComponentsMustBeSet : RequiredLicenseBusinessRule {
        public ComponentsMustBeSet()
            : base("Components must be set for this License type.", "Components") {
            this.Message = this.Explanation;
        }

        public override void Evaluate(ProductLicense license) {
            // The null test comes first so Count is never read on a null collection.
            IsViolated = license.Components == null || license.Components.Count == 0;
        }
    }
}
