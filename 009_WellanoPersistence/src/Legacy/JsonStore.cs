using Wellano.Common;
using Wellano.Json;
using Wellano.Logging;

using System;
using System.Collections.Generic;
using System.IO;

namespace Wellano.Persistence.Legacy
{
    /// <summary>
    /// Defines the contract for JSON-based store operations, specifying the base directory for storage, logging capabilities, and
    /// relative path handling for subclasses.
    /// </summary>
    /// <remarks>JsonStore serves as an abstract base class for implementing JSON file storage with built-in
    /// logging. It provides a foundation for subclasses to handle persistence of JSON data by combining text-based and
    /// binary storage mechanisms, ensuring structured and log-integrated data handling. Subclasses must define how
    /// names are converted to paths and back. For a store that keeps a single file, see <see cref="SingleJsonStore"/>.</remarks>
    /// <param name="baseDirectory">A string that specifies the base directory for data storage. This directory serves as the root location for all
    /// data files managed by the store.</param>
    /// <param name="logger">An instance of LoggerBase used to record debug and error information related to store operations.</param>
    public abstract class JsonStore(string baseDirectory, LoggerBase logger) : TextStore(baseDirectory, logger)
    {
        /// <summary>
        /// Writes the serialized JSON representation of the specified instance to the file at the given path; optionally
        /// overwriting any existing file or throwing an exception if the file already exists.
        /// </summary>
        /// <remarks>If <paramref name="createNew"/> is <see langword="false"/>, the method will overwrite
        /// any existing file at <paramref name="path"/>. If <paramref name="createNew"/> is <see langword="true"/>, an
        /// exception is thrown if the file already exists. The JSON is written in UTF-8 encoding. Ensure the calling
        /// process has write permissions to the specified path and that the directory exists.</remarks>
        /// <typeparam name="T">The type of object to serialize. Must implement IJsonSerializable.</typeparam>
        /// <param name="path">The full file path where the serialized JSON content will be written. Cannot be null, empty, or consist only of
        /// white-space characters.</param>
        /// <param name="createNew">Specifies whether a new file should be created at the given path. If set to false, any existing file at the path
        /// will be overwritten; if true, the method will throw an IOException if the file already exists.</param>
        /// <param name="instance">The object instance to serialize and write to the file. Cannot be null. The object must implement
        /// IJsonSerializable and be compatible with JSON serialization.</param>
        /// <exception cref="ArgumentNullException">Thrown if path or instance is null.</exception>
        /// <exception cref="DirectoryNotFoundException">Thrown if the directory in the specified path does not exist.</exception>
        /// <exception cref="IOException">Thrown if createNew is true and a file already exists at the specified path.</exception>
        protected static void PutToPath<T>(string path, bool createNew, T instance) where T : IJsonSerializable
        {
            // Only JSON serialization is added at this layer. File creation, the createNew check
            // and UTF-8 encoding are done by TextStore.PutToPath.
            TextStore.PutToPath(path, createNew, textWriter =>
            {
                // The TextWriter is flushed and disposed by TextStore.PutToPath once this callback
                // returns. jsonWriter itself is not disposed here.
                var jsonWriter = new JsonWriter(textWriter);
                instance.WriteJson(jsonWriter);
            });
        }

        /// <summary>
        /// This overload always overwrites an existing file, because createNew is false.
        /// </summary>
        protected static void PutToPath<T>(string path, T instance) where T : IJsonSerializable
        {
            PutToPath<T>(path, false, instance);
        }

        /// <summary>
        /// The subclass's ToPath maps the name to a file, and any existing entry with that name is
        /// overwritten.
        /// </summary>
        protected void Put<T>(string name, T instance) where T : IJsonSerializable
        {
            PutToPath(ToPath(name), instance);
        }

        /// <summary>
        /// Stores the specified serializable instance by its name using default persistence settings.
        /// </summary>
        /// <typeparam name="T">The type of object to store. Must implement both IJsonSerializable and IHasName interfaces.</typeparam>
        /// <param name="instance">The object instance to store. The instance's Name property is used as the storage key.</param>
        protected void Put<T>(T instance) where T : IJsonSerializable, IHasName
        {
            // The Name property is the storage key, so a later Put of an instance with an equal
            // Name replaces the earlier file.
            Put(instance.Name, instance);
        }

        /// <summary>
        /// Retrieves and deserializes an object of type T from the specified name using the configured expression and file name
        /// settings.
        /// </summary>
        /// <typeparam name="T">The type of object to retrieve. Must implement IJsonSerializable and have a public parameterless constructor.</typeparam>
        /// <param name="name">The name used to identify the object and, if the object implements <seealso cref="IHasName"/>, to set its Name
        /// property.</param>
        /// <param name="path">Path where the JSON file is stored.
        /// </param>
        /// <returns>
        /// An instance of T populated from the underlying data source.
        /// </returns>
        protected static T Get<T>(string name, string path) where T : IJsonSerializable, new()
        {
            // If the file cannot be opened, TextStore.Get returns default(T), which is null for
            // reference types.
            return Get<T>(path, textReader =>
            {
                var item = new T();
                // The name comes from the file, not from the JSON. It is set before ReadJson, so
                // any Name that ReadJson assigns takes precedence.
                if (item is IHasName hasName) hasName.Name = name;
                var jsonReader = new JsonReader(textReader);
                item.ReadJson(jsonReader);
                return item;
            });
        }

        protected T GetFromPath<T>(string path) where T : IJsonSerializable, new()
        {
            // ToName recovers the name from the path, so GetFromPath and Get(name) give the same
            // Name for the same file.
            return Get<T>(ToName(path), path);
        }

        protected T Get<T>(string name) where T : IJsonSerializable, new()
        {
            return Get<T>(name, ToPath(name));
        }

        /// <summary>
        /// createInstance runs only when the file could be opened. A missing file yields default(T)
        /// without calling it.
        /// </summary>
        protected static T Get<T>(string name, string path, Func<T> createInstance) where T : IJsonSerializable
        {
            return Get(path, textReader =>
            {
                var item = createInstance();
                if (item is IHasName hasName) hasName.Name = name;
                var jsonReader = new JsonReader(textReader);
                item.ReadJson(jsonReader);
                return item;
            });
        }

        protected T GetFromPath<T>(string path, Func<T> createInstance) where T : IJsonSerializable
        {
            return Get(ToName(path), path, createInstance);
        }

        protected T Get<T>(string name, Func<T> createInstance) where T : IJsonSerializable
        {
            return Get(name, ToPath(name), createInstance);
        }

        /// <summary>
        /// Enumeration is lazy. A file that fails to load is logged and skipped, so one bad file
        /// does not end the enumeration.
        /// </summary>
        protected IEnumerable<T> GetAll<T>() where T : class, IJsonSerializable, new()
        {
            foreach (var path in GetAllPaths())
            {
                T? persistedObject = null;
                try
                {
                    persistedObject = GetFromPath<T>(path);
                }
                catch (Exception ex)
                {
                    // The full exception text is logged, including the stack trace.
                    Log(LogLevel.Warning, $"Failed to get '{path}': {ex}");
                }
                // Null means the file could not be opened, for example because it was removed
                // after GetAllPaths listed it. The yield sits outside the try because C# does not
                // allow yield return inside a try block that has a catch.
                if (persistedObject != null) yield return persistedObject;
            }
        }
    }
}
