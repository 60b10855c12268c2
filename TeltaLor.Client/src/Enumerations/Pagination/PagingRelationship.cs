namespace TeltaLor.Client.Enumerations.Pagination {

    /// <summary>
    ///  Enumerates various relationships in a datasource, typically used for finding a new page in the datasource by relationship
    /// </summary>
    public enum PagingRelationship {
        /// <summary>
        /// Initial denotes the first request, before any page exists.
        /// </summary>
        Initial,
        First,
        Next,
        Prev,
        Last
    }
}
