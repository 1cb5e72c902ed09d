// Stand-in for Xamarin.Essentials MainThread: runs work on the UI loop through
// Xamarin.Forms.Device.BeginInvokeOnMainThread (which the Android-platform stand-in points at its UI loop).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => !Device.IsInvokeRequired;

        /// <summary>
        /// Runs the action at once when on the UI loop, else posts it there.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                Device.BeginInvokeOnMainThread(action);
            }
        }

        /// <summary>
        /// Runs the function on the UI loop (at once when already there) and completes when its task does.
        /// </summary>
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            if (IsMainThread)
            {
                return funcTask();
            }

            var done = new TaskCompletionSource<object>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await funcTask();
                    done.SetResult(null);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task;
        }
    }
}
