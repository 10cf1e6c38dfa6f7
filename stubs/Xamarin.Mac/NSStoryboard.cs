// Stand-in for Cocoa's storyboard loading and NSApplication: Cocoa is not on these machines. It reads
// NAME.storyboard beside the program, makes its window controller, window, view controller and
// controls, sets the outlets, joins the actions and calls ViewDidLoad, as Cocoa does at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public class NSStoryboard : NSObject
    {
        private XDocument document;

        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
        {
            // The bundle argument is ignored, and the storyboard's XML source is read from the
            // program's folder. Cocoa loads the compiled storyboard from the bundle.
            return new NSStoryboard { document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, name + ".storyboard")) };
        }

        public NSObject InstantiateInitialController()
        {
            var objects = new Dictionary<string, NSObject>();
            foreach (XElement element in document.Root.Descendants())
            {
                NSObject made = Make(element);
                if (made != null)
                    objects[(string)element.Attribute("id")] = made;
            }

            NSViewController viewController = null;
            foreach (XElement element in document.Root.Descendants("windowController"))
            {
                var windowController = (NSWindowController)objects[(string)element.Attribute("id")];
                windowController.Window = (NSWindow)objects[(string)element.Element("window").Attribute("id")];
                XElement segue = element.Descendants("segue").First();
                viewController = (NSViewController)objects[(string)segue.Attribute("destination")];
                windowController.ContentViewController = viewController;
                // The view is a new, empty one that only knows its window. It is not the scene's
                // view holding the controls, which is what Cocoa builds.
                viewController.View = new NSView { Window = windowController.Window };
            }

            const BindingFlags members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (XElement outlet in document.Root.Descendants("outlet"))
            {
                NSObject owner = objects[(string)outlet.Parent.Parent.Attribute("id")];
                owner.GetType().GetProperty((string)outlet.Attribute("property"), members)
                    .SetValue(owner, objects[(string)outlet.Attribute("destination")]);
            }
            foreach (XElement action in document.Root.Descendants("action"))
            {
                var control = (NSControl)objects[(string)action.Parent.Parent.Attribute("id")];
                NSObject target = objects[(string)action.Attribute("target")];
                MethodInfo method = target.GetType().GetMethods(members)
                    .First(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == (string)action.Attribute("selector"));
                control.Action = sender => method.Invoke(target, new object[] { sender });
            }

            // ViewDidLoad runs here for the last view controller found, before anything is
            // returned. Cocoa calls it when that controller's view is first loaded.
            viewController.ViewDidLoad();
            return objects[(string)document.Root.Attribute("initialViewController")];
        }

        private static NSObject Make(XElement element)
        {
            XElement cell = element.Elements().FirstOrDefault(e => (string)e.Attribute("key") == "cell");
            switch (element.Name.LocalName)
            {
                case "windowController":
                    return new NSWindowController();
                case "window":
                    return new NSWindow { Title = (string)element.Attribute("title") };
                case "viewController":
                    Type type = AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Xamarin.Mac")).SelectMany(a => a.GetTypes())
                        .First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == (string)element.Attribute("customClass"));
                    return (NSObject)Activator.CreateInstance(type);
                case "button":
                    return new NSButton { State = (string)cell.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off, Enabled = (string)cell.Attribute("enabled") != "NO" };
                case "textField":
                    return new NSTextField { StringValue = (string)cell.Attribute("title") ?? "" };
                case "popUpButton":
                    var popUpButton = new NSPopUpButton();
                    foreach (XElement item in element.Descendants("menuItem"))
                    {
                        popUpButton.Items.Add(new NSMenuItem { Title = (string)item.Attribute("title") });
                        if ((string)item.Attribute("id") == (string)cell.Attribute("selectedItem") || popUpButton.SelectedItem == null)
                            popUpButton.SelectedItem = popUpButton.Items.Last();
                    }
                    return popUpButton;
                case "outlineView":
                    return new NSOutlineView();
                case "progressIndicator":
                    return new NSProgressIndicator();
                case "tabView":
                    var tabView = new NSTabView();
                    foreach (XElement item in element.Descendants("tabViewItem"))
                        tabView.Items.Add(new NSTabViewItem());
                    tabView.Selected = tabView.Items.FirstOrDefault();
                    return tabView;
            }
            return null;
        }
    }

    public class NSApplication : NSObject
    {
        public static void Init()
        {
        }

        /// <summary>Loads Main.storyboard and writes the window's title; returns at once, as nobody is here to click.</summary>
        public static void Main(string[] args)
        {
            var windowController = (NSWindowController)NSStoryboard.FromName("Main", null).InstantiateInitialController();
            Console.WriteLine(windowController.Window.Title);
        }
    }
}
