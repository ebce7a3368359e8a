/*
 * Builds a repeatable sample of a table's rows from its primary key. The key is multiplied by a
 * constant, XORed with four bytes of an MD5 hash of the seed, made absolute and reduced modulo a
 * fixed divisor. A row passes when that remainder is below a threshold scaled from the percentage.
 * The same seed and percentage select the same rows, and a different seed changes the XOR mask and
 * so the selection.
 */
using System.Security.Cryptography;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Filters;

public class SamplingFilter : Filter
{
    private const int PrimeMultiplier = 4021;
    private const int PrimeModuloDivisor = 9551;

    public SamplingFilter(Table table, float percentage, int seed, bool invert)
        : base(invert)
    {
        // The sample is computed from the primary key, so a table without one is rejected when the
        // filter is built.
        PrimaryKey = table.PrimaryKey ?? throw new BadRequestException(ErrorMessageKeys.MissingPrimaryKey);

        // Percentages from 0 to 100 inclusive are accepted; 0 gives a threshold of 0 and 100 gives
        // the full divisor.
        Percentage = percentage is >= 0 and <= 100
            ? percentage
            : throw new BadRequestException(ErrorMessageKeys.InvalidPercentageValue);

        Seed = seed;
    }

    public IField PrimaryKey { get; }

    public float Percentage { get; }

    public int Seed { get; }

    public override Table Table => PrimaryKey.Table;

    public override bool IncludesNull => false;

    public override IEnumerable<IField> GetFields() => [PrimaryKey];

    protected override IBooleanExpression ToAstWithoutInvert(FieldSourceContext context, ResolveFieldFqnFunc lookup)
    {
        // deterministic DataFrame sampling single dimension samples (rows in A appear or rows in B don't)
        var md5Result = MD5.HashData(BitConverter.GetBytes(Seed));

        // Example: Percentage 25 gives threshold ceil(25 * 9551 / 100) = ceil(2387.75) = 2388, so
        // remainders 0 through 2387 are kept.
        return new BooleanOperatorLess(
            new Modulo(
                new Abs(
                    new BitwiseXor(
                        new Multiplication(
                            lookup.Invoke(PrimaryKey),
                            new ConstantInteger(PrimeMultiplier)),
                        new ConstantInteger(BitConverter.ToInt32(md5Result.AsSpan(0, 4))))),
                new ConstantInteger(PrimeModuloDivisor)),
            new ConstantInteger((int)Math.Ceiling(Percentage * PrimeModuloDivisor / 100)));
    }
}
