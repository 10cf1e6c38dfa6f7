// Stand-in for Xamarin.Mac's AppKit namespace: Cocoa is not on these machines. Plain classes with
// just the members that the program calls; nothing is drawn.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Only Off and On: Cocoa's NSCellStateValue also has Mixed, -1.
    /// </summary>
    public enum NSCellStateValue
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// Cocoa's NSAlertStyle also has Informational, 1, between these two.
    /// </summary>
    public enum NSAlertStyle
    {
        Warning = 0,
        Critical = 2
    }

    public static class NSImageName
    {
        public static string StatusPartiallyAvailable
        {
            get { return "NSStatusPartiallyAvailable"; }
        }
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// Every name, known or not, gives a new empty image here. Cocoa's imageNamed returns null
        /// for a name it can't find.
        /// </summary>
        public static NSImage ImageNamed(string name)
        {
            return new NSImage();
        }
    }

    public class NSWindow : NSObject
    {
        public string Title { get; set; }
    }

    public class NSWindowController : NSObject
    {
        public NSWindow Window { get; set; }
        public NSViewController ContentViewController { get; set; }
    }

    public class NSView : NSObject
    {
        public NSWindow Window { get; set; }
    }

    public class NSViewController : NSObject
    {
        public NSView View { get; set; }

        public virtual NSObject RepresentedObject { get; set; }

        public virtual void ViewDidLoad()
        {
        }
    }

    public class NSControl : NSView
    {
        /// <summary>The controller's [Action] method that the storyboard joined to this control.</summary>
        internal Action<NSObject> Action;

        public bool Enabled { get; set; } = true;
    }

    public class NSButton : NSControl
    {
        public NSCellStateValue State { get; set; }

        /// <summary>Runs the button's action, as a click does, when the button is enabled.</summary>
        public void PerformClick(NSObject sender)
        {
            if (Enabled && Action != null)
                Action(sender);
        }
    }

    public class NSTextField : NSControl
    {
        public string StringValue { get; set; } = "";
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; set; }
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();

        public NSMenuItem SelectedItem { get; internal set; }

        public void SelectItem(string title)
        {
            SelectedItem = Items.Find(item => item.Title == title);
        }
    }

    public class NSTabViewItem : NSObject
    {
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> Items = new List<NSTabViewItem>();

        public NSTabViewItem Selected { get; internal set; }

        public nint IndexOf(NSTabViewItem tabViewItem)
        {
            return Items.IndexOf(tabViewItem);
        }

        public void SelectNextTab(NSObject sender)
        {
            int index = Items.IndexOf(Selected);
            if (index + 1 < Items.Count)
                Selected = Items[index + 1];
        }
    }

    public class NSTableColumn : NSObject
    {
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return 0;
        }

        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return null;
        }

        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return false;
        }

        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return null;
        }
    }

    public class NSOutlineView : NSControl
    {
        public NSOutlineViewDataSource DataSource { get; set; }

        /// <summary>
        /// Does nothing here. In Cocoa it makes the view ask its data source again for every row it
        /// shows.
        /// </summary>
        public void ReloadData()
        {
        }
    }

    public class NSProgressIndicator : NSView
    {
        public void StartAnimation(NSObject sender)
        {
        }

        public void StopAnimation(NSObject sender)
        {
        }
    }

    public class NSAlert : NSObject
    {
        public NSAlertStyle AlertStyle { get; set; }
        public NSImage Icon { get; set; }
        public string MessageText { get; set; }
        public string InformativeText { get; set; }

        /// <summary>Writes the texts to standard output and returns as if its one button was pressed.</summary>
        public nint RunModal()
        {
            Console.WriteLine(MessageText);
            if (InformativeText != null)
                Console.WriteLine(InformativeText);
            return 1000;
        }
    }
}
