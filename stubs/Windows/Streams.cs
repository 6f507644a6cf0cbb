// Stand-in for the Windows Runtime API: Windows.Storage.Streams (streams, DataReader, DataWriter) and the stream interop helpers, over System.IO.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage.Streams
{
    /// <summary>
    /// Windows also defines None (0) and ReadAhead (2). Here the default value 0 has no name, and
    /// every value other than Partial makes LoadAsync wait for the full count or the end of the
    /// stream.
    /// </summary>
    public enum InputStreamOptions { Partial = 1 }

    /// <summary>
    /// In Windows, IBuffer exposes Capacity and Length; here it has no members, so callers reach
    /// the bytes only through ByteBuffer.
    /// </summary>
    public interface IBuffer { }

    public interface IInputStream : IDisposable { }

    public interface IOutputStream : IDisposable
    {
        IAsyncOperation<bool> FlushAsync();
    }

    public interface IRandomAccessStream : IInputStream, IOutputStream { }

    /// <summary>What DataReader reads from: a .NET stream, a connected socket or a received datagram.</summary>
    internal interface IByteSource
    {
        Task<int> ReadAsync(Memory<byte> buffer, CancellationToken token);
    }

    /// <summary>What DataWriter writes to; one WriteAsync is one send (one datagram on a DatagramSocket).</summary>
    internal interface IByteSink
    {
        Task<int> WriteAsync(ReadOnlyMemory<byte> data, CancellationToken token);
    }

    internal sealed class ByteBuffer : IBuffer
    {
        public ByteBuffer(byte[] data) { Data = data; Length = (uint)data.Length; }
        public byte[] Data { get; }
        public uint Length { get; }
    }

    /// <summary>An IRandomAccessStream over a seekable .NET stream (MemoryStream, FileStream).</summary>
    internal sealed class DotNetRandomAccessStream : IRandomAccessStream, IByteSource, IByteSink, IHasStream
    {
        public DotNetRandomAccessStream(Stream stream) { Stream = stream; }
        public Stream Stream { get; }
        public void Seek(ulong position) => Stream.Position = (long)position;
        public Task<int> ReadAsync(Memory<byte> buffer, CancellationToken token) => Stream.ReadAsync(buffer, token).AsTask();
        public async Task<int> WriteAsync(ReadOnlyMemory<byte> data, CancellationToken token)
        {
            await Stream.WriteAsync(data, token);
            return data.Length;
        }
        public IAsyncOperation<bool> FlushAsync() => TaskAsyncOperation<bool>.Start(async ct => { await Stream.FlushAsync(ct); return true; });
        public void Dispose() => Stream.Dispose();
    }

    internal interface IHasStream
    {
        Stream Stream { get; }
    }

    public sealed class InMemoryRandomAccessStream : IRandomAccessStream, IByteSource, IByteSink, IHasStream
    {
        readonly DotNetRandomAccessStream inner = new DotNetRandomAccessStream(new MemoryStream());
        Stream IHasStream.Stream => inner.Stream;
        public void Seek(ulong position) => inner.Seek(position);
        Task<int> IByteSource.ReadAsync(Memory<byte> buffer, CancellationToken token) => inner.ReadAsync(buffer, token);
        Task<int> IByteSink.WriteAsync(ReadOnlyMemory<byte> data, CancellationToken token) => inner.WriteAsync(data, token);
        public IAsyncOperation<bool> FlushAsync() => inner.FlushAsync();
        public void Dispose() => inner.Dispose();
    }

    public sealed class RandomAccessStreamReference
    {
        readonly System.Uri uri;
        RandomAccessStreamReference(System.Uri uri) { this.uri = uri; }

        public static RandomAccessStreamReference CreateFromUri(System.Uri uri) => new RandomAccessStreamReference(uri);

        public IAsyncOperation<IRandomAccessStream> OpenReadAsync() => TaskAsyncOperation<IRandomAccessStream>.Start(async ct =>
        {
            var memory = new MemoryStream();
            if (uri.IsFile || uri.Scheme == "ms-appx")
                using (var file = File.OpenRead(Storage.StorageFile.PathFromUri(uri))) await file.CopyToAsync(memory, ct);
            else
                using (var http = new System.Net.Http.HttpClient()) memory.Write(await http.GetByteArrayAsync(uri, ct));
            memory.Position = 0;
            return new DotNetRandomAccessStream(memory);
        });
    }

    public sealed class DataReader : IDisposable
    {
        IInputStream stream;
        byte[] buffer = new byte[0];
        int offset;

        public DataReader(IInputStream inputStream) { stream = inputStream; }

        internal DataReader(byte[] preloaded) { buffer = preloaded; }

        public InputStreamOptions InputStreamOptions { get; set; }

        public uint UnconsumedBufferLength => (uint)(buffer.Length - offset);

        /// <summary>Loads up to count bytes; Partial returns as soon as some arrived. Returns the bytes loaded (0 at the end of the stream).</summary>
        public IAsyncOperation<uint> LoadAsync(uint count) => TaskAsyncOperation<uint>.Start(async ct =>
        {
            var source = stream as IByteSource ?? throw new ObjectDisposedException(nameof(DataReader), "The stream is detached.");
            var chunk = new byte[count];
            int total = 0;
            while (total < count)
            {
                int n = await source.ReadAsync(chunk.AsMemory(total), ct);
                if (n <= 0) break;
                total += n;
                if (InputStreamOptions == InputStreamOptions.Partial) break;
            }
            var rest = new byte[buffer.Length - offset + total];
            Array.Copy(buffer, offset, rest, 0, buffer.Length - offset);
            Array.Copy(chunk, 0, rest, buffer.Length - offset, total);
            buffer = rest;
            offset = 0;
            return (uint)total;
        });

        public void ReadBytes(byte[] value)
        {
            if (value.Length > UnconsumedBufferLength) throw new InvalidOperationException("Not enough data loaded.") { HResult = unchecked((int)0x8000000B) };
            Array.Copy(buffer, offset, value, 0, value.Length);
            offset += value.Length;
        }

        public IInputStream DetachStream()
        {
            var s = stream;
            stream = null;
            return s;
        }

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }

    public sealed class DataWriter : IDisposable
    {
        IOutputStream stream;
        readonly MemoryStream pending = new MemoryStream();

        public DataWriter(IOutputStream outputStream) { stream = outputStream; }

        public void WriteBytes(byte[] value) => pending.Write(value, 0, value.Length);

        /// <summary>Writes the buffered bytes with one send and returns how many were written.</summary>
        public IAsyncOperation<uint> StoreAsync()
        {
            var data = pending.ToArray();
            pending.SetLength(0);
            var sink = stream as IByteSink;
            return TaskAsyncOperation<uint>.Start(async ct =>
            {
                if (sink == null) throw new ObjectDisposedException(nameof(DataWriter), "The stream is detached.");
                return (uint)await sink.WriteAsync(data, ct);
            });
        }

        public IAsyncOperation<bool> FlushAsync() => stream?.FlushAsync() ?? TaskAsyncOperation<bool>.FromResult(true);

        public IOutputStream DetachStream()
        {
            var s = stream;
            stream = null;
            return s;
        }

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        /// <summary>
        /// Windows wraps any IOutputStream. This stub only casts to IHasStream, so any stream that
        /// does not implement it throws InvalidCastException, and the caller gets the underlying
        /// .NET stream itself rather than an adapter.
        /// </summary>
        public static Stream AsStreamForWrite(this IOutputStream windowsRuntimeStream) => ((IHasStream)windowsRuntimeStream).Stream;
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static Stream AsStream(this IBuffer source)
        {
            // Only ByteBuffer converts here; any other IBuffer throws InvalidCastException, while
            // Windows accepts every IBuffer.
            var b = (ByteBuffer)source;
            return new MemoryStream(b.Data, 0, (int)b.Length, true, true);
        }
    }
}
