/*
 * Bundles the paths and secrets that a TransactionExtractor copies at construction.
 */
using Wellano.Persistence.Secrets;

namespace Wellano.Runtime.TransactionExtraction;

public readonly record struct TransactionInput(string SourcePath, UnprotectedSecrets Secrets, string ExtractionPath);
