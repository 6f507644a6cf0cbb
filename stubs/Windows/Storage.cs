// Stand-in for the Windows Runtime API: Windows.Storage (application folders, files, FileIO) over System.IO.
using System;
using System.IO;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { GenerateUniqueName = 0, ReplaceExisting = 1, FailIfExists = 2, OpenIfExists = 3 }

    public enum FileAccessMode { Read = 0, ReadWrite = 1 }

    public sealed class ApplicationData
    {
        static readonly Lazy<ApplicationData> current = new Lazy<ApplicationData>(() => new ApplicationData());

        /// <summary>
        /// Windows gives a packaged app fixed per-package folders; this stub uses plain directories
        /// instead, created on first use. The local folder is taken from WINRT_LOCAL_FOLDER when
        /// that variable is set, and otherwise sits under the user's local application data.
        /// </summary>
        ApplicationData()
        {
            var local = Environment.GetEnvironmentVariable("WINRT_LOCAL_FOLDER");
            if (string.IsNullOrEmpty(local))
                local = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "WinRT.EltaTix");
            LocalFolder = new StorageFolder(local);
            TemporaryFolder = new StorageFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WinRT.EltaTix"));
        }

        public static ApplicationData Current => current.Value;
        public StorageFolder LocalFolder { get; }
        public StorageFolder TemporaryFolder { get; }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options) => TaskAsyncOperation<StorageFile>.Start(async ct =>
        {
            string path = System.IO.Path.Combine(Path, desiredName);
            if (File.Exists(path))
            {
                if (options == CreationCollisionOption.FailIfExists) throw new IOException("File exists: " + path) { HResult = unchecked((int)0x800700B7) };
                if (options == CreationCollisionOption.OpenIfExists) return new StorageFile(path);
                if (options == CreationCollisionOption.GenerateUniqueName)
                {
                    string stem = System.IO.Path.GetFileNameWithoutExtension(desiredName), ext = System.IO.Path.GetExtension(desiredName);
                    for (int i = 2; File.Exists(path); i++) path = System.IO.Path.Combine(Path, stem + " (" + i + ")" + ext);
                }
            }
            await File.WriteAllBytesAsync(path, new byte[0], ct);
            return new StorageFile(path);
        });

        public IAsyncOperation<StorageFile> GetFileAsync(string name) => TaskAsyncOperation<StorageFile>.Start(ct =>
        {
            string path = System.IO.Path.Combine(Path, name);
            if (!File.Exists(path)) throw new FileNotFoundException("File not found: " + path, path);
            return System.Threading.Tasks.Task.FromResult(new StorageFile(path));
        });
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = System.IO.Path.GetFullPath(path); }

        public string Path { get; }

        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path) => TaskAsyncOperation<StorageFile>.Start(ct =>
        {
            if (!File.Exists(path)) throw new FileNotFoundException("File not found: " + path, path);
            return System.Threading.Tasks.Task.FromResult(new StorageFile(path));
        });

        /// <summary>ms-appx:/// names a file under the program's folder; file:/// a file path.</summary>
        public static IAsyncOperation<StorageFile> GetFileFromApplicationUriAsync(System.Uri uri) => GetFileFromPathAsync(PathFromUri(uri));

        internal static string PathFromUri(System.Uri uri)
            => uri.IsFile ? uri.LocalPath : System.IO.Path.Combine(AppContext.BaseDirectory, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode) => TaskAsyncOperation<IRandomAccessStream>.Start(ct =>
        {
            var stream = accessMode == FileAccessMode.Read
                ? new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            return System.Threading.Tasks.Task.FromResult<IRandomAccessStream>(new DotNetRandomAccessStream(stream));
        });

        public IAsyncAction DeleteAsync() => TaskAsyncAction.Start(ct =>
        {
            // File.Delete does nothing when the file is missing, so deleting a file that is
            // already gone completes quietly here, while Windows fails the operation with a
            // FileNotFoundException.
            File.Delete(Path);
            return System.Threading.Tasks.Task.CompletedTask;
        });
    }

    public static class FileIO
    {
        public static IAsyncAction WriteBytesAsync(StorageFile file, byte[] buffer) => TaskAsyncAction.Start(ct => File.WriteAllBytesAsync(file.Path, buffer, ct));
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static System.Threading.Tasks.Task<Stream> OpenStreamForWriteAsync(this global::Windows.Storage.StorageFile windowsRuntimeFile)
            => System.Threading.Tasks.Task.FromResult<Stream>(new FileStream(windowsRuntimeFile.Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read));
    }
}
