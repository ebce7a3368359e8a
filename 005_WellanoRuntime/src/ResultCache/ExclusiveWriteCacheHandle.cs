/*
 * Writes result tables into a cache entry as numbered gzip part files, then records the list of
 * parts as JSON on the inner stream when the handle is closed. Each non-empty table takes the next
 * index in the inherited parts list before its write starts on the thread pool, so part names
 * follow call order. CloseAsync waits only for the most recent write, then writes the JSON. If
 * closing fails, the stream is closed and the entry deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

using Wellano.Common;
using Wellano.Json;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Logging;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Runtime.ResultCache
{
	public class ExclusiveWriteCacheHandle : CacheHandle
	{
		/// <summary>
		/// Returns a completed task when no write has started, so callers can always await it.
		/// </summary>
		public Task CurrentWriteOp => currentWrite ?? Task.CompletedTask;

		private readonly ValidLogPath cacheEntryName;
		private CacheDestination? destination;
		private readonly ResultCachePathMappings pathMappings;
		private Task? currentWrite;

		public ExclusiveWriteCacheHandle(Stream inner, ValidLogPath cacheEntryName, ResultCachePathMappings pathMappings, ILog log)
			: base(inner, log.WithSource(nameof(ExclusiveWriteCacheHandle)))
		{
			this.cacheEntryName = cacheEntryName;
			this.pathMappings = pathMappings;
		}

		public void BeginInsertTable(IResultTable table, IList<ResultColumn> resultColumns, CancellationToken cancellationToken)
		{
			currentWrite = InsertTableAsync(table, resultColumns, cancellationToken);
		}

		public Task InsertTableAsync(IResultTable table, IList<ResultColumn> resultColumns,
			CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			if(table.RowsCount == 0)
				return Task.CompletedTask;

			// The index is the count before adding, so the first table gets "0.dat.gz" and the
			// second "1.dat.gz"; empty tables return earlier and use no index.
			var idx = parts.Count;
			var path = Path.Combine( pathMappings.CacheDirectory.ToPath(this.cacheEntryName), $"{idx}.dat.gz" );
			parts.Add( new CachePartInfo( path, table.RowsCount ) );
			return Task.Run( async () => { await WriteToFileAsync( path, table, resultColumns, cancellationToken ); }, cancellationToken );
		}

		private async Task WriteToFileAsync(string path, IResultTable table, IList<ResultColumn> resultColumns, CancellationToken cancellationToken)
		{
			// parts.Count is read when this runs, so the logged number is the current count, not
			// this part's index.
			log.Debug( $"Caching package {parts.Count}..." );
			try
			{
				await using var fs = File.Create( path );
				await using var s = new GZipStream( fs, CompressionMode.Compress );

				// Created from the first call's columns and reused for every later part.
				if(destination == null)
					destination = new CacheDestination( resultColumns );
				destination.PrepareForResults( s );

				await destination.WriteResultTableAsync( table, cancellationToken );
				this.destination.CompleteResults();
				this.log.Debug( $"Package {parts.Count} cached" );
			}
			catch(Exception ex)
			{
				log.Err( $"Error while writing cache to '{path}': {ex}" );
				// Rethrown so the write task faults and whoever awaits it sees the error.
				throw;
			}
		}

		public override bool ReadJson(JsonReader reader)
		{
			// This handle only writes; reading is not supported.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Produces {"parts":[{"name":path,"rows":count},...]} in the order the parts were added.
		/// </summary>
		public override void WriteJson(JsonWriter writer)
		{
			writer.WriteObjectStart();
			writer.WriteNewMemberOrElement();
			writer.WriteName( "parts" );
			writer.WriteArrayStart();
			foreach(var part in this.parts)
			{
				writer.WriteNewMemberOrElement();
				writer.WriteObjectStart();
				writer.Write( "name", part.name );
				writer.Write( "rows", part.rows );
				writer.WriteObjectEnd();
			}
			writer.WriteArrayEnd();
			writer.WriteObjectEnd();
		}

		internal async Task CloseAndInvalidateAsync()
		{
			log.Debug( $"Closing cache handle." );
			this.CloseWithFailure();
			await Task.Delay( 100 );

			log.Debug( $"Invalidating cache entry." );
			ResultCache.TryDeleteCacheEntry( this.log, this.pathMappings.Entry.ToPath( this.cacheEntryName ) );
			// The inner stream is already closed here, so Dispose sees CanWrite false and skips
			// CloseAsync instead of looping back.
			this.Dispose();
		}

		internal async Task<bool> TryCloseAndInvalidateAsync()
		{
			try
			{
				log.Debug( $"Closing cache handle." );
				this.CloseWithFailure();
				await Task.Delay( 100 );

				log.Debug( $"Invalidating cache entry." );
				// The catch path below returns false even when the retry succeeds, and the retry's
				// own exceptions propagate.
				return ResultCache.TryDeleteCacheEntry( this.log, this.pathMappings.Entry.ToPath( this.cacheEntryName ) );
			}
			catch(Exception ex)
			{
				log.Err( $"Error while trying to close and invalidate the cache entry. Trying again in 0.5 seconds.", ex );
				await Task.Delay( 500 );

				await this.CloseAndInvalidateAsync();
				return false;
			}
		}

		/// <summary>
		/// Close errors are only logged, so invalidation still goes on to delete the entry.
		/// </summary>
		private void CloseWithFailure()
		{
			try
			{
				this.inner.Close();
				log.Inform( $"Cache entry closed." );
			}
			catch(Exception ex)
			{
				log.Warn( $"Error while trying to close the cache entry. {ex}" );
			}
		}

		public async Task CloseAsync()
		{
			try
			{
				await CurrentWriteOp;

				// Disposing this writer also closes the inner stream, so after a successful close
				// Dispose skips CloseAsync.
				await using var w = new StreamWriter( this.inner, Wellano.Common.Encoding.Utf8NoPreamble.Instance, 2 * 1024 );
				var msg = new JsonWriter( w );
				this.WriteJson( msg );
				await w.FlushAsync();
				log.Inform( $"Cache entry closed." );
			}
			catch(Exception ex)
			{
				log.Warn( $"Error while trying to close the cache entry. {ex}" );
				await this.CloseAndInvalidateAsync();
			}
		}

		public override void Dispose()
		{
			try
			{
				// A closed stream reports CanWrite false, so an already closed handle goes
				// straight to base.Dispose.
				if(!this.inner.CanWrite)
					return;
				this.CloseAsync().Wait();
			}
			finally
			{
				base.Dispose();
			}
		}
	}
}
