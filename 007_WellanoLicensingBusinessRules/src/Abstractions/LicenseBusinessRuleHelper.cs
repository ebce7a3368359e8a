using System.Collections.Generic;

namespace Wellano.Licensing.BusinessRules.Abstractions {
    public static class LicenseBusinessRuleHelper {
        /// <summary>
        /// Joins the items with ", "; null gives an empty string.
        /// </summary>
        public static string JoinOrEmptyString<T>(IEnumerable<T> items) {
            return items == null ? string.Empty : string.Join(", ", items);
        }
    }
}
