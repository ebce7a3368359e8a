namespace Wellano.Common.Encoding
{
    /// <summary>
    /// The states of CharsToQuotes. The default, NonQuoteNeedsData, takes the first chunk.
    /// </summary>
    public enum QuotationState
    {
        NonQuoteNeedsData,
        QuoteNeedsData,
        NonQuote,
        Quote,
        NonQuoteEnd,
        QuoteEnd,
    }
}
