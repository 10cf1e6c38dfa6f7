// Does Cocoa's part and a user's: loads the window from Main.storyboard, puts the paths given on
// the command line into inputList as Tab 1 does (a folder ends in "_D"), clicks Next, waits for
// the scan and prints the Tab 2 tree through the outline view's data source, with the status line.
using System;
using System.IO;
using System.Threading;
using AppKit;
using Foundation;
using MacMBoxExport;

static class Program
{
    static void Main(string[] args)
    {
        var windowController = (NSWindowController)NSStoryboard.FromName("Main", null).InstantiateInitialController();
        var viewController = (ViewController)windowController.ContentViewController;
        foreach (string path in args)
            viewController.inputList.Add(Directory.Exists(path) ? Path.GetFullPath(path) + "_D" : Path.GetFullPath(path));

        viewController.NextButton.PerformClick(viewController);
        while (viewController.bkThreadTab1Next.IsBusy)
            Thread.Sleep(50);

        Print(viewController.Tab2OutlineView, null, "");
        Console.WriteLine(viewController.Tab2WaitMessage2.StringValue);
    }

    static void Print(NSOutlineView outlineView, NSObject item, string indent)
    {
        for (int i = 0; i < outlineView.DataSource.GetChildrenCount(outlineView, item); i++)
        {
            NSObject child = outlineView.DataSource.GetChild(outlineView, i, item);
            Console.WriteLine(indent + outlineView.DataSource.GetObjectValue(outlineView, null, child));
            Print(outlineView, child, indent + "  ");
        }
    }
}
