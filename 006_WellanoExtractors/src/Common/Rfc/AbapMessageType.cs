namespace Wellano.Extractors.Common.Rfc
{
    /// <summary>
    /// ABAP message types (SY-MSGTY), each valued by its letter.
    /// </summary>
    public enum AbapMessageType
    {
        None = 0,
        Abort = 'A',
        Error = 'E',
        Information = 'I',
        Success = 'S',
        Warning = 'W',
        Exit = 'X',
    }
}
