/*
 * Optional rule that flags a license whose Server passes IsNullOrEmpty.
 */
using Wellano.Licensing.BusinessRules.Abstractions;
using Wellano.Licensing.BusinessRules.RequiredRules;
using Wellano.Licensing.BusinessRules.RequiredRules.Components;
using Wellano.SyntacticSugar;


namespace Wellano.Licensing.BusinessRules.OptionalRules {
    public class ServerNameShouldBeSet : OptionalLicenseBusinessRule {
        public ServerNameShouldBeSet()
            : base("Server Name should normally be set for this License type.", "Server") {
            // Message is set only here, because Evaluate updates IsViolated and nothing else, so
            // the text stays the same for every license.
            this.Message = this.Explanation;
        }

        public override void Evaluate(ProductLicense license) {
            IsViolated = license.Server.IsNullOrEmpty();
        }
    }
}
