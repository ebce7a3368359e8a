namespace Wellano.Extractors.Common
{
    /// <summary>
    /// The value type of a scalar runtime parameter. Other names in use (Text, Char, Boolean and
    /// the scalar_* forms) are aliases of the type they mean.
    /// </summary>
    public enum RuntimeParameterType
    {
        String = 0,
        Number = 1,
        Flag = 2,
        Binary = 3,
        Record = 4,

        Text = String,
        Char = String,
        Boolean = Flag,
        scalar_boolean = Flag,
        scalar_integer = Number,
    }
}
