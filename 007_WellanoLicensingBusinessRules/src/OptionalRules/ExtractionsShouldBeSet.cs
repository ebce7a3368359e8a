/*
 * Optional rule that flags a license whose Extractions count is zero; its message is copied from
 * the explanation once, in the constructor.
 */
using Wellano.Licensing.BusinessRules.Abstractions;

namespace Wellano.Licensing.BusinessRules.OptionalRules {
    public class ExtractionsShouldBeSet : OptionalLicenseBusinessRule {
        public ExtractionsShouldBeSet()
            : base("Extractions should normally be set for this License type.", "Extractions") {
            this.Message = this.Explanation;
        }

        public override void Evaluate(ProductLicense license) {
            IsViolated = license.Extractions == 0;
        }
    }
}
