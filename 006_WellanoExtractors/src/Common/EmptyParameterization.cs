using System;
using Wellano.Logging;

namespace Wellano.Extractors.Common;

/// <summary>
/// An empty representation of an <see cref="IComplexParameterizableObject"/> instance.
/// </summary>
public readonly struct EmptyParameterization : IComplexParameterizableObject
{
    /// <summary>
    /// Initializes an empty parameterization.
    /// </summary>
    public EmptyParameterization()
    {
        // Explicit parameterless struct constructor. default(EmptyParameterization) and array
        // elements skip it, which leaves all three sets null. Copies of one instance share the
        // same three set objects.
        StaticExtractionParameters = new ComplexRuntimeParameterSet();
        DynamicExtractionParameters = new ComplexRuntimeParameterSet();
        CustomParameters = new ComplexRuntimeParameterSet();
    }

    /// <summary>
    /// Gets whether this parameterizable instance support scalar parameters or not.
    /// </summary>
    public bool SupportsScalarParameters => false;

    /// <summary>
    /// Gets whether this parameterizable instance support binary parameters or not.
    /// </summary>
    public bool SupportsBinaryParameters => false;

    /// <summary>
    /// Gets whether this parameterizable instance support record parameters or not.
    /// </summary>
    public bool SupportsRecordParameters => false;

    /// <summary>
    /// Gets whether this parameterizable instance support list parameters or not.
    /// </summary>
    public bool SupportsListParameters => false;

    /// <inheritdoc cref="IComplexParameterizableObject.StaticExtractionParameters" />
    public ComplexRuntimeParameterSet StaticExtractionParameters { get; }

    /// <inheritdoc cref="IComplexParameterizableObject.DynamicExtractionParameters" />
    public ComplexRuntimeParameterSet DynamicExtractionParameters { get; }

    /// <inheritdoc cref="IComplexParameterizableObject.CustomParameters" />
    public ComplexRuntimeParameterSet CustomParameters { get; }

    /// <summary>
    /// Applies the specified runtime parameters to this instance.
    /// </summary>
    /// <param name="runtimeParameters">The runtime parameters to apply.</param>
    public void SetParameters(in ComplexRuntimeParameterSet runtimeParameters) { }

    /// <summary>
    /// Applies the specified custom parameter values to this instance.
    /// </summary>
    /// <param name="provideValue">Methods that can provide parameter values for registered, custom runtime parameters.</param>
    /// <param name="logger">The logger instance to use during the application of custom parameter values.</param>
    public void ApplyCustomParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) { }

    /// <summary>
    /// Applies the given parameter values to all registered <see cref="RuntimeParameter"/> values, including <see cref="CustomParameters"/> if C# parameterization is to be used.
    /// </summary>
    /// <param name="provideValue">Delegate that can provide parameter values.</param>
    /// <param name="logger">The logger instance to use during the application of custom parameter values.</param>
    public void ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) { }

    /// <summary>
    /// The interface members forward to the public no-op methods, so calls through the interface
    /// and direct calls behave the same. Calling through the interface boxes the struct.
    /// </summary>
    void IComplexParameterizableObject.SetParameters(in ComplexRuntimeParameterSet runtimeParameters) => SetParameters(in runtimeParameters);

    void IComplexParameterizableObject.ApplyCustomParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) => ApplyCustomParameterValues(in provideValue, in logger);

    void IComplexParameterizableObject.ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger) => ApplyParameterValues(in provideValue, in logger);
}
