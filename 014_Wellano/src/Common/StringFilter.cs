namespace Wellano.Common
{
    /// <summary>
    /// Defines a string filter that filters out the special characters.
    /// </summary>
    public sealed class StringFilter
    {
        /// <summary>
        /// Reused between calls and only grown, so one instance must not be shared across threads.
        /// </summary>
        char[] buffer = new char[1];

        /// <summary>
        /// Removes ASCII and ISO-8859 C1 (0x80 - 0x9F) control characters.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The string without the special characters.</returns>
        public string RemoveControlCharacters(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            int valueLength = value.Length;
            // The output is never longer than the input, so a buffer of the input length is always
            // enough.
            if (valueLength > this.buffer.Length)
                this.buffer = new char[valueLength];

            int bufferLength = 0;
            for (int i = 0; i < valueLength; i = checked(i + 1))
            {
                // Keeps only characters at or above space, excluding DEL (127) and the C1 range
                // 128-159; tabs and newlines are removed as well.
                if (' ' <= value[i] && 127 != value[i] && (128 > value[i] || 159 < value[i]))
                {
                    this.buffer[bufferLength++] = value[i];
                }
            }

            return new string(this.buffer, 0, bufferLength);
        }
    }
}
