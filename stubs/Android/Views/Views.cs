// Stand-in for Android.Views and Android.Widget (Mono.Android): views with ids, and the toolbar's menu.
using System.Collections.Generic;
using Android.Graphics.Drawables;

namespace Android.Views
{
    /// <summary>A view with an id (nothing is drawn here).</summary>
    public class View
    {
        public int Id { get; set; }

        public virtual View FindViewById(int id) => Id == id ? this : null;
    }

    /// <summary>A view holding child views.</summary>
    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public void AddView(View child) => _children.Add(child);

        public override View FindViewById(int id)
        {
            var found = base.FindViewById(id);
            foreach (var child in _children)
            {
                found ??= child.FindViewById(id);
            }
            return found;
        }
    }

    /// <summary>A menu (the toolbar's items).</summary>
    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);
    }

    /// <summary>A menu item: its title and its icon (a badge drawn on the icon is part of it).</summary>
    public interface IMenuItem
    {
        string Title { get; }

        Drawable Icon { get; }

        IMenuItem SetIcon(Drawable icon);
    }

    /// <summary>The menu of a toolbar, filled by the platform from the page's ToolbarItems.</summary>
    internal sealed class Menu : IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();

        public int Size() => Items.Count;

        public IMenuItem GetItem(int index) => Items[index];
    }

    internal sealed class MenuItem : IMenuItem
    {
        public string Title { get; set; }

        public Drawable Icon { get; private set; }

        public IMenuItem SetIcon(Drawable icon)
        {
            Icon = icon;
            return this;
        }
    }
}

namespace Android.Widget
{
    /// <summary>The activity's content root.</summary>
    public class FrameLayout : Android.Views.ViewGroup
    {
    }
}
