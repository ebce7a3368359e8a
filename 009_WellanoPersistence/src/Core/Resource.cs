/*
 * Pairs a path identifier with a content object as a resource that can be written to JSON but not
 * read, and adds extension methods that build such pairs from a path or from an object's name or
 * path segments.
 */
using System;
using System.Runtime.CompilerServices;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Persistence.Core
{
    /// <summary>
    /// Content only needs to be a reference type here; writing JSON also needs it to implement
    /// IJsonSerializable, which is checked at write time.
    /// </summary>
    public readonly record struct Resource<TIdentifier, TContent> : IJsonSerializable
        where TIdentifier : ValidPathBase
        where TContent : class
    {
        private readonly TIdentifier path;
        private readonly TContent item;

        public Resource(TIdentifier Identifier, TContent Content)
        {
            this.path = Identifier;
            this.item = Content;
        }
        public TIdentifier Identifier => this.path;
        public TContent Content => this.item;

        public void Deconstruct(out TIdentifier path, out TContent item) 
        {
            path = this.Identifier;
            item = this.Content;
        }

        /// <summary>
        /// Always throws, so this interface can write a resource but never read one back.
        /// </summary>
        public bool ReadJson(JsonReader reader) 
            => throw new InvalidOperationException("This type cannot be deserialized.");

        public void WriteJson(JsonWriter writer) 
        { 
            writer.WriteObjectStart();
            writer.Write("path", this.Identifier);
            // The object start and path are written before this check, so for non-serializable
            // content the exception follows partial output.
            if (this.Content is IJsonSerializable cs) 
            {
                writer.Write("content", cs);
                writer.WriteObjectEnd();
            } else throw new InvalidOperationException("A type which is does not implement IJsonSerializable cannot be serialized.");
        }
    }

    public static class ResourceExtensions 
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Resource<TIdentifier, TContent> WithContent<TIdentifier, TContent>(this TIdentifier i, TContent c)
            where TIdentifier : ValidPathBase
            where TContent : class 
            => new Resource<TIdentifier, TContent>(i, c);
    }

    public static class HasNameExtension 
    {
        /// <summary>
        /// Objects that also implement IHasPaths get their path from the PathsIter segments,
        /// collected into an array, and Name is not used; other objects get it from Name.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Resource<ValidPath, T> AsValidPath<T>(this T hasName)
                where T : class, IHasName
            => hasName is IHasPaths hp
                ? new Resource<ValidPath, T>(ValidPath.FromRawSegments([.. hp.PathsIter]), hasName)
                : new Resource<ValidPath, T>(ValidPath.FromRawName(hasName.Name), hasName);
        
        /// <summary>
        /// Unlike AsValidPath, this never looks at IHasPaths.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Resource<ValidLogPath, T> AsValidLogName<T>(this T hasName)
               where T : class, IHasName
            => new Resource<ValidLogPath, T>(ValidLogPath.FromRawName(hasName.Name), hasName);
    }
}
