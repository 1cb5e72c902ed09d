// Stand-in for Plugin.CurrentActivity (not served by any package registry): the current activity is the one
// on top of Phone's activity stack.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity => Phone.TopActivity;

            public void Init(Activity activity, Bundle bundle)
            {
            }
        }
    }
}
