/*
 * Pairs a settings hash with a replacement field and exposes both read-only; no OptimizationBase
 * member is overridden here.
 */
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public class OptimizationReplacePrecomputedCalculatedField(Hash settingsHash, IField replacementField)
    : OptimizationBase, IOptimization
{
    public Hash SettingsHash { get => settingsHash; }
    public IField ReplacementField { get => replacementField; }
}
