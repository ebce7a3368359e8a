namespace Wellano.Connections
{
    /// <summary>
    /// The half of NameGenerator the first commit lacks: ICloneable through the copy constructor.
    /// </summary>
    public partial class NameGenerator
    {
        public object Clone() => new NameGenerator(this);
    }
}
