/*
 * Abstract base for cache handles that own a stream, a source-tagged log and a list of part
 * records, and that save and load their state as JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Runtime.ResultCache;

public abstract class CacheHandle : IJsonSerializable, IDisposable {
	protected readonly Stream           inner;
	protected readonly LogWithSource    log;

	protected readonly List<CachePartInfo> parts = [];
    
	protected CacheHandle(Stream inner, LogWithSource log) {
		this.inner = inner;
		this.log = log;
	}

	/// <summary>
	/// An override that skips base.Dispose leaves the wrapped stream open.
	/// </summary>
	public virtual void Dispose() {
		inner.Dispose();
	}

	public abstract bool ReadJson(JsonReader reader);
	public abstract void WriteJson(JsonWriter writer);
}
