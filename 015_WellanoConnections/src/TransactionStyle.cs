/*
 * Transaction handling choices, from one or three transactions to none.
 */
namespace Wellano.Connections
{
    public enum TransactionStyle
    {
        None = 0,

        OneTransaction = 1,

        ThreeTransactions = 2,

        RowProcessingOnly = 3,

        NoTransaction = 4
    }
}
