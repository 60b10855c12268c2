namespace TeltaLor.Client.Enumerations {
    /// <summary>
    /// Enumeration specifying server environments.  Used to set the default Server url property of the TeltaLorWebApiClient
    /// </summary>
    public enum TeltaLorApiServerEnvironment {
        /// <summary>
        /// Selects which server url the client uses by default.
        /// </summary>
        Prod,
        Beta,
        Test,
        Dev,
        LocalModule,
        LocalCore
    }
}
