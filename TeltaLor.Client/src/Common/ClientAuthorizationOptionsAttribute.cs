/*
 * Checks that the client options hold at least one usable authorization setup. IsValid tests the
 * rules in a fixed order and returns only the first failure, naming the members that caused it.
 */
using TeltaLor.Client.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TeltaLor.Client.Common
{
    /// <summary>
    /// Validates the whole options object, not the decorated value. It must be applied where
    /// ObjectInstance is TeltaLorWebApiClientOptions, otherwise this throws
    /// NullReferenceException.
    /// </summary>
    public class ClientAuthorizationOptionsAttribute : ValidationAttribute
    {
        public ClientAuthorizationOptionsAttribute() { }


        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var clientOptions = (validationContext.ObjectInstance as TeltaLorWebApiClientOptions).AuthorizationOptions;
            // Have at least one of the variables
            if (string.IsNullOrEmpty(clientOptions.Username) && string.IsNullOrEmpty(clientOptions.SSOToken) && string.IsNullOrEmpty(clientOptions.AuthToken))
            {
                return new ValidationResult("At least one authorization method must be configured.", new List<string> { "Username", "SSOToken", "AuthToken" });
            }
            else if (!string.IsNullOrEmpty(clientOptions.Username) && string.IsNullOrEmpty(clientOptions.Password))
            {
                // Only the first failing rule is reported. For example, a Username with no
                // Password plus an AuthToken with an empty FacilityId yields just the password
                // message.
                return new ValidationResult("A password is required for Username authorization.", new List<string> { "Password" });
            }
            else if (!string.IsNullOrEmpty(clientOptions.AuthToken) && clientOptions.FacilityId == Guid.Empty)
            {
                // Logon takes FacilityId from these options for the AuthToken and SSO methods, so
                // Guid.Empty is refused here. These checks also run when a Username is set, since
                // none of the branches depends on the others.
                return new ValidationResult("A facility id is required for AuthToken authorization.", new List<string> { "FacilityId" });
            }
            else if (!string.IsNullOrEmpty(clientOptions.SSOToken) && clientOptions.FacilityId == Guid.Empty)
            {
                return new ValidationResult("A facility id is required for SSOToken authorization.", new List<string> { "FacilityId" });
            }
            // Reached only when every configured method has what Logon needs.
            return ValidationResult.Success;
        }
    }
}
