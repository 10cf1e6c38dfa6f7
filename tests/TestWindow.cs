using System;
using System.IO;
using AppKit;
using MacMBoxExport;
using Xunit;

// Tests read what NSAlert writes to standard output, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MacMBoxExport.Tests
{
    /// <summary>Loads the window as Cocoa does at start and captures what alerts write.</summary>
    public static class TestWindow
    {
        public static ViewController Load()
        {
            var windowController = (NSWindowController)NSStoryboard.FromName("Main", null).InstantiateInitialController();
            return (ViewController)windowController.ContentViewController;
        }

        public static string Output(Action action)
        {
            TextWriter standardOutput = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(standardOutput);
            }
            return output.ToString();
        }
    }
}
