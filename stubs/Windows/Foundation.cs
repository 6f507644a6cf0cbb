// Stand-in for the Windows Runtime API: Windows.Foundation async operations, metadata attributes and the WinRT interop helpers.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public enum AsyncStatus { Started = 0, Completed = 1, Canceled = 2, Error = 3 }

    public delegate void AsyncActionCompletedHandler(IAsyncAction asyncInfo, AsyncStatus asyncStatus);
    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>
    /// Windows' IAsyncInfo also has Id and Close; this stub has only Status, ErrorCode and Cancel.
    /// </summary>
    public interface IAsyncInfo
    {
        AsyncStatus Status { get; }
        Exception ErrorCode { get; }
        void Cancel();
    }

    /// <summary>
    /// Windows' IAsyncAction also has a GetResults method, which this stub lacks.
    /// </summary>
    public interface IAsyncAction : IAsyncInfo
    {
        AsyncActionCompletedHandler Completed { get; set; }
    }

    public interface IAsyncOperation<TResult> : IAsyncInfo
    {
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }
        TResult GetResults();
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>An IAsyncAction/IAsyncOperation over a .NET Task; Cancel() cancels the token the Task was started with.</summary>
    internal abstract class TaskAsyncInfo : IAsyncInfo
    {
        readonly CancellationTokenSource cts;
        protected TaskAsyncInfo(CancellationTokenSource cts) { this.cts = cts; }
        public abstract Task BaseTask { get; }
        public AsyncStatus Status => BaseTask.Status switch
        {
            TaskStatus.RanToCompletion => AsyncStatus.Completed,
            TaskStatus.Canceled => AsyncStatus.Canceled,
            TaskStatus.Faulted => AsyncStatus.Error,
            _ => AsyncStatus.Started,
        };
        public Exception ErrorCode => BaseTask.Exception?.InnerException;
        public void Cancel() { try { cts?.Cancel(); } catch (ObjectDisposedException) { } }
        protected void OnDone(Action raise) => BaseTask.ContinueWith(_ => raise(), TaskContinuationOptions.ExecuteSynchronously);
    }

    internal sealed class TaskAsyncAction : TaskAsyncInfo, IAsyncAction
    {
        AsyncActionCompletedHandler completed;
        public TaskAsyncAction(Task task, CancellationTokenSource cts = null) : base(cts) { Task = task; }
        public static TaskAsyncAction Start(Func<CancellationToken, Task> run)
        {
            var cts = new CancellationTokenSource();
            Task task;
            try { task = run(cts.Token); } catch (Exception ex) { task = System.Threading.Tasks.Task.FromException(ex); }
            return new TaskAsyncAction(task, cts);
        }
        public Task Task { get; }
        public override Task BaseTask => Task;
        public AsyncActionCompletedHandler Completed
        {
            get => completed;
            // Each assignment adds another continuation, so every handler ever set still runs when
            // the task ends. Windows allows Completed to be set only once and throws on a second
            // assignment.
            set { completed = value; OnDone(() => value?.Invoke(this, Status)); }
        }
    }

    internal sealed class TaskAsyncOperation<TResult> : TaskAsyncInfo, IAsyncOperation<TResult>
    {
        AsyncOperationCompletedHandler<TResult> completed;
        public TaskAsyncOperation(Task<TResult> task, CancellationTokenSource cts = null) : base(cts) { Task = task; }
        public static TaskAsyncOperation<TResult> Start(Func<CancellationToken, Task<TResult>> run)
        {
            var cts = new CancellationTokenSource();
            Task<TResult> task;
            try { task = run(cts.Token); } catch (Exception ex) { task = System.Threading.Tasks.Task.FromException<TResult>(ex); }
            return new TaskAsyncOperation<TResult>(task, cts);
        }
        public static TaskAsyncOperation<TResult> FromResult(TResult result) => new TaskAsyncOperation<TResult>(System.Threading.Tasks.Task.FromResult(result));
        public Task<TResult> Task { get; }
        public override Task BaseTask => Task;
        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get => completed;
            // As with TaskAsyncAction.Completed, repeated assignment is allowed here, unlike in
            // Windows.
            set { completed = value; OnDone(() => value?.Invoke(this, Status)); }
        }
        public TResult GetResults() => Task.GetAwaiter().GetResult();
    }
}

namespace Windows.Foundation.Metadata
{
    /// <summary>
    /// Only Agile is defined; Windows' MarshalingType also has InvalidMarshaling, None and
    /// Standard.
    /// </summary>
    public enum MarshalingType { Agile = 2 }
    /// <summary>
    /// Only Both is defined; Windows' ThreadingModel also has InvalidThreading, STA and MTA.
    /// </summary>
    public enum ThreadingModel { Both = 3 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Delegate)]
    public sealed class WebHostHiddenAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarshalingBehaviorAttribute : Attribute { public MarshalingBehaviorAttribute(MarshalingType behavior) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ThreadingAttribute : Attribute { public ThreadingAttribute(ThreadingModel model) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class VersionAttribute : Attribute { public VersionAttribute(uint version) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActivatableAttribute : Attribute { public ActivatableAttribute(uint version) { } }
}

namespace Windows.Foundation.Collections
{
    internal static class CollectionsPlaceholder { }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    using global::Windows.Foundation;

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ReadOnlyArrayAttribute : Attribute { }
}

namespace System
{
    using System.Runtime.CompilerServices;
    using global::Windows.Foundation;

    public static class WindowsRuntimeSystemExtensions
    {
        public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
            => new TaskAsyncOperation<TResult>(source);

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source) => source.AsTask(CancellationToken.None);

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source, CancellationToken cancellationToken)
        {
            if (cancellationToken.CanBeCanceled)
            {
                if (cancellationToken.IsCancellationRequested) source.Cancel();
                else cancellationToken.Register(source.Cancel);
            }
            if (source is TaskAsyncOperation<TResult> op) return op.Task;
            var tcs = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            source.Completed = (info, status) =>
            {
                if (status == AsyncStatus.Completed) tcs.TrySetResult(info.GetResults());
                else if (status == AsyncStatus.Canceled) tcs.TrySetCanceled(cancellationToken);
                else tcs.TrySetException(info.ErrorCode ?? new InvalidOperationException());
            };
            return tcs.Task;
        }

        public static Task AsTask(this IAsyncAction source) => source.AsTask(CancellationToken.None);

        public static Task AsTask(this IAsyncAction source, CancellationToken cancellationToken)
        {
            if (cancellationToken.CanBeCanceled)
            {
                if (cancellationToken.IsCancellationRequested) source.Cancel();
                else cancellationToken.Register(source.Cancel);
            }
            if (source is TaskAsyncAction act) return act.Task;
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            source.Completed = (info, status) =>
            {
                if (status == AsyncStatus.Completed) tcs.TrySetResult(true);
                else if (status == AsyncStatus.Canceled) tcs.TrySetCanceled(cancellationToken);
                else tcs.TrySetException(info.ErrorCode ?? new InvalidOperationException());
            };
            return tcs.Task;
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source) => source.AsTask().GetAwaiter();

        public static TaskAwaiter GetAwaiter(this IAsyncAction source) => source.AsTask().GetAwaiter();
    }
}
