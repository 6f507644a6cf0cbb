// Stand-in for the Windows Runtime API: the UI thread dispatcher (CoreApplication) and the UI namespaces src imports.
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;

namespace Windows.ApplicationModel.Core
{
    public static class CoreApplication
    {
        public static CoreApplicationView MainView { get; } = new CoreApplicationView();
    }

    public sealed class CoreApplicationView
    {
        internal CoreApplicationView() { }
        public CoreWindow CoreWindow { get; } = new CoreWindow();
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Normal = 0 }

    public delegate void DispatchedHandler();

    public sealed class CoreWindow
    {
        internal CoreWindow() { }
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();
    }

    /// <summary>There is no UI thread to marshal to: RunAsync runs the handler inline, one handler at a time in the process.</summary>
    public sealed class CoreDispatcher
    {
        static readonly object uiLock = new object();
        internal CoreDispatcher() { }

        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            // The priority is ignored, and the handler runs on the calling thread before RunAsync
            // returns. An exception from the handler fails the returned action here, whereas
            // Windows queues the handler on the UI thread and does not pass its exception to the
            // action.
            try
            {
                lock (uiLock) agileCallback();
                return new TaskAsyncAction(Task.CompletedTask);
            }
            catch (System.Exception ex) { return new TaskAsyncAction(Task.FromException(ex)); }
        }
    }
}

namespace Windows.ApplicationModel { internal static class Placeholder { } }
namespace Windows.ApplicationModel.DataTransfer { internal static class Placeholder { } }
namespace Windows.UI.ViewManagement { internal static class Placeholder { } }
namespace Windows.UI.Xaml { internal static class Placeholder { } }
namespace Windows.UI.Xaml.Controls { internal static class Placeholder { } }
namespace Windows.UI.Xaml.Media { internal static class Placeholder { } }
namespace Windows.Graphics.Printing { internal static class Placeholder { } }
namespace Windows.Graphics.Printing.OptionDetails { internal static class Placeholder { } }
