// The outlets and actions of Main.storyboard's ViewController scene, as the UI designer keeps them.
using Foundation;

namespace MacMBoxExport
{
	[Register ("ViewController")]
	partial class ViewController
	{
		[Outlet]
		public AppKit.NSTabView MainTabView { get; set; }

		[Outlet]
		public AppKit.NSButton NextButton { get; set; }

		[Outlet]
		public AppKit.NSOutlineView Tab2OutlineView { get; set; }

		[Outlet]
		public AppKit.NSProgressIndicator Tab2ProgressIndicator { get; set; }

		[Outlet]
		public AppKit.NSTextField Tab2WaitMessage2 { get; set; }

		[Outlet]
		public AppKit.NSButton Tab2StopButton { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1 { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1DateRangeCheck { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1FromCheck { get; set; }

		[Outlet]
		public AppKit.NSTextField Tab31Check1FromText { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1ToCheck { get; set; }

		[Outlet]
		public AppKit.NSTextField Tab31Check1ToText { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1SubCheck { get; set; }

		[Outlet]
		public AppKit.NSTextField Tab31Check1SubText { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1ExFolCheck { get; set; }

		[Outlet]
		public AppKit.NSTextField Tab31Check1ExFolText { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1ExEmFolCheck { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1ExAttCheck { get; set; }

		[Outlet]
		public AppKit.NSButton Tab31Check1InAttCheck { get; set; }

		[Outlet]
		public AppKit.NSPopUpButton SYear { get; set; }

		[Outlet]
		public AppKit.NSPopUpButton SMonth { get; set; }

		[Outlet]
		public AppKit.NSPopUpButton SDate { get; set; }

		[Outlet]
		public AppKit.NSPopUpButton EYear { get; set; }

		[Outlet]
		public AppKit.NSPopUpButton EMonth { get; set; }

		[Outlet]
		public AppKit.NSPopUpButton EDate { get; set; }

		[Action ("NextButtonClicked:")]
		partial void NextButtonClicked (Foundation.NSObject sender);

		[Action ("Tab2StopButtonClicked:")]
		partial void Tab2StopButtonClicked (Foundation.NSObject sender);
	}
}
