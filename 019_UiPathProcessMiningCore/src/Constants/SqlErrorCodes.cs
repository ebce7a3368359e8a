namespace UiPath.ProcessMining.Core.Constants
{
    /// <summary>
    /// SQL Server error numbers, compared against the number carried by a raised SQL exception.
    /// </summary>
    public static class SqlErrorCodes
    {
        /// <summary>
        ///     A foreign key cannot be inserted or updated because the related row is missing (for example, inserting an invoice without a customer).
        /// </summary>
        public const int ForeignKeyConstraintViolation = 547;
        /// <summary>
        /// A deadlock victim's transaction was rolled back, so the same statement can be run again.
        /// </summary>
        public const int Deadlock = 1205;
        /// <summary>
        /// 2601 comes from a unique index and 2627 from a primary key or unique constraint; both
        /// mean a duplicate row.
        /// </summary>
        public const int CannotInsertDupKeyRow = 2601;
        public const int ViolationPrimaryOrUniqueKey = 2627;
    }
}
