using Wellano.Json;
using Wellano.Logging;

using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Wellano.Persistence.Legacy
{
    /// <summary>
    /// Defines the contract for JSON-based store operations, specifying the base directory for storage, logging capabilities, and
    /// relative path handling for subclasses.
    /// </summary>
    /// <remarks>SingleJsonStore extends <see cref="JsonStore"/> for data that is kept in one single file,
    /// whose location is fixed when the store is constructed.</remarks>
    public abstract class SingleJsonStore : JsonStore
    {
        /// <summary>
        /// This path is fixed at construction, and every member of this store reads or writes only
        /// this file.
        /// </summary>
        private readonly string singlePath;

        /// <param name="baseDirectory">A string that specifies the base directory for data storage. This directory serves as the root location for all
        /// data files managed by the store.</param>
        /// <param name="logger">An instance of LoggerBase used to record debug and error information related to store operations.</param>
        /// <param name="relativePath">The path of the single file, relative to the base directory.</param>
        protected SingleJsonStore(string baseDirectory, LoggerBase logger, string relativePath) : base(baseDirectory, logger)
        {
            // Path.Combine returns relativePath unchanged if it is rooted, and BaseDirectory is
            // then ignored.
            singlePath = Path.Combine(BaseDirectory, relativePath);
        }

        public bool Exists()
        {
            return File.Exists(singlePath);
        }

        /// <summary>
        /// This writes raw bytes and bypasses the text encoding. An existing file is always
        /// overwritten.
        /// </summary>
        public void Put(Action<Stream> Write)
        {
            BinaryStore.PutToPath(singlePath, false, Write);
        }

        /// <summary>
        /// The file at singlePath is overwritten whatever Name the instance may carry.
        /// </summary>
        protected void Put<T>(T instance) where T : IJsonSerializable
        {
            PutToPath(singlePath, instance);
        }

        /// <summary>
        /// Reads binary data from the specified location using the provided method.
        /// </summary>
        /// <remarks>
        /// <para>The <paramref name="Write"/> method is typically used to process or consume the binary data.</para>
        /// </remarks>
        /// <param name="Write">
        /// A delegate that processes the binary data stream.
        /// </param>
        public void Get(Action<Stream> Write)
        {
            // No text decoding is done, so the callback sees the raw bytes, including any byte
            // order mark.
            BinaryStore.GetFromPath(singlePath, Write);
        }


        /// <summary>
        /// Retrieves the persisted object of the specified type from the configured storage location.
        /// </summary>
        /// <typeparam name="T">The type of object to retrieve. Must implement <see cref="IJsonSerializable"/> and have a public parameterless constructor.</typeparam>
        /// <returns>
        /// An instance of <typeparamref name="T"/> if found in storage; otherwise, the default instance providing storage does not exist.
        /// </returns>
        /// <exception cref="IOException">Storage <i>exists</i>, but an I/O error occurred while reading.</exception>
        /// <exception cref="UnauthorizedAccessException">The caller does not have the required permission.</exception>
        /// <exception cref="JsonFormatException">An error occurred when reading from the JSON data.</exception>
        protected T Get<T>() where T : IJsonSerializable, new()
        {
            // A single file has no name, so types implementing IHasName get Name set to null
            // before ReadJson.
            return JsonStore.Get<T>(name: null, singlePath);
        }

        /// <summary>
        /// Like <see cref="Get{T}()"/>, with the instance made by createInstance, or by T's
        /// parameterless constructor when none is given; a missing file yields default(T).
        /// </summary>
        protected T Get<T>(Func<T>? createInstance) where T : IJsonSerializable
        {
            return JsonStore.Get(name: null!, singlePath, createInstance ?? Activator.CreateInstance<T>);
        }

        /// <summary>
        /// The store holds one file, so every name maps to it.
        /// </summary>
        protected override string ToPathUnchecked(string name) => singlePath;

        protected override string ToName(string path) => Path.GetFileNameWithoutExtension(path);

        protected override IEnumerable<string> GetAllPaths() => File.Exists(singlePath) ? [singlePath] : [];
    }
}
