/*
 * Runs DataAnnotations validation across every property of a model, returning whether it passed
 * and filling results with the failures.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TeltaLor.Client.Common {
    public static class ValidationHelper {
        public static bool IsValid(object model, out List<ValidationResult> results) {
            var vc = new ValidationContext(model);
            results = new List<ValidationResult>();
            return Validator.TryValidateObject(model, vc, results, validateAllProperties: true); 
        }//end

    }//end class
}
