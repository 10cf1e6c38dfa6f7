/*
 * Checks the window after the storyboard loads: its title, the root node (id 101) shared with the
 * outline data source, the starting button states, the default year, and setting a new title.
 */
using Xunit;

namespace MacMBoxExport.Tests
{
    public class WindowTests
    {
        [Fact]
        public void WindowLoadsFromTheStoryboardAndTakesItsTitle()
        {
            ViewController vc = TestWindow.Load();

            Assert.Equal("MacMBoxExport", vc.View.Window.Title);
            Assert.Equal(101, vc.nodeTree.Id);
            // The data source holds the same root object, so nodes added to the tree show up in
            // the outline.
            Assert.Same(vc.nodeTree, ((Tab2OutlineDataSource)vc.Tab2OutlineView.DataSource).nodeTree);
            Assert.True(vc.NextButton.Enabled);
            Assert.False(vc.Tab2StopButton.Enabled);
            Assert.Equal("2000", vc.SYear.SelectedItem.Title);

            vc.SetWindowTitle("MacMBoxExport - enron.pst");
            Assert.Equal("MacMBoxExport - enron.pst", vc.View.Window.Title);
        }
    }
}
