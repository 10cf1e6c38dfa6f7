/*
 * Drives the Next button over folder and file inputs and checks the resulting outline tree, the
 * per-file lists, the status text and the button states, plus aborting a scan with Stop and a
 * FindNode lookup that matches nothing. ClickNextAndWait loads a window, fills inputList, clicks
 * Next and polls until the background worker finishes, then Tree reads the outline back through
 * its data source as nested text. Each test gets a new temporary root, which Dispose deletes
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Foundation;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class ScanTests : IDisposable
    {
        // The mail folders of enron.pst as the tree shows them: each name, then its children in braces.
        const string EnronMailFolders = " (0){SPAM Search Folder 2 (0){}Top of Personal Folders (0){Deleted Items (0){}lokay-m (0){"
            + "MLOKAY (Non-Privileged) (1){TW-Commercial Group (14){}Systems (7){}Sent Items (2){}Personal (47){}}}}Search Root (0){}}";

        readonly string enron = Path.Combine(AppContext.BaseDirectory, "enron.pst");
        readonly string root = Directory.CreateTempSubdirectory("scan").FullName;

        public void Dispose()
        {
            // xUnit calls Dispose after each test, so the copied files and folders never carry
            // over into the next test.
            Directory.Delete(root, true);
        }

        static ViewController ClickNextAndWait(params string[] inputs)
        {
            ViewController vc = TestWindow.Load();
            vc.inputList.AddRange(inputs);
            vc.NextButton.PerformClick(vc);
            // The scan runs on a background worker, so the test polls every 20 ms until it is no
            // longer busy.
            while (vc.bkThreadTab1Next.IsBusy)
                Thread.Sleep(20);
            return vc;
        }

        /// <summary>
        /// Writes each child's value followed by its own children in braces; a null item gives the
        /// top level, so root with one folder a holding b reads "root{a{b{}}}".
        /// </summary>
        static string Tree(ViewController vc, NSObject item)
        {
            var text = new StringBuilder();
            var dataSource = vc.Tab2OutlineView.DataSource;
            for (int i = 0; i < dataSource.GetChildrenCount(vc.Tab2OutlineView, item); i++)
            {
                NSObject child = dataSource.GetChild(vc.Tab2OutlineView, i, item);
                text.Append(dataSource.GetObjectValue(vc.Tab2OutlineView, null, child)).Append('{').Append(Tree(vc, child)).Append('}');
            }
            return text.ToString();
        }

        [Fact]
        public void NextScansFoldersAndFilesIntoTheTab2Tree()
        {
            string folderB = Path.Combine(root, "a", "b");
            Directory.CreateDirectory(folderB);
            File.Copy(enron, Path.Combine(folderB, "enron.pst"));
            File.Copy(enron, Path.Combine(folderB, "copy.pst"));
            File.WriteAllText(Path.Combine(root, "empty.pst"), "");
            File.WriteAllText(Path.Combine(root, "notes.pst"), "not a pst file");
            // The expected order is taken from the disk, because the scan lists folder b in that
            // same order.
            string[] files = Directory.EnumerateFiles(folderB).ToArray();

            // The "_D" suffix makes root a folder entry, which appears as a node of its own in the
            // tree; enron is given directly as a file.
            ViewController vc = ClickNextAndWait(root + "_D", enron);

            string fileNodes = string.Concat(files.Select(f => Path.GetFileName(f) + "{" + EnronMailFolders + "}"));
            // empty.pst and notes.pst get no node, so only the two valid copies appear under b.
            Assert.Equal(root + "{a{b{" + fileNodes + "}}}" + enron + "{" + EnronMailFolders + "}", Tree(vc, null));
            // Files found inside the scanned folder carry the prefix "1" and the directly given
            // file carries "2".
            Assert.Equal(files.Select(f => "1" + f).Append("2" + enron), vc.inputOSTFilesList);
            // Eleven is the number of names in EnronMailFolders, counting the unnamed root.
            Assert.Equal(new[] { 11, 11, 11 }, vc.TotFolderCountList);
            Assert.Equal(new[] { root, root, enron }, vc.inputListFinRoot);
            Assert.Equal("File(s) scanning is complete", vc.Tab2WaitMessage2.StringValue);
            Assert.True(vc.NextButton.Enabled);
            Assert.False(vc.Tab2StopButton.Enabled);
            // After a finished scan the second tab is selected.
            Assert.Equal(1, vc.MainTabView.IndexOf(vc.MainTabView.Selected));
        }

        [Fact]
        public void NextWithNoValidPstAlertsAndLeavesNextOff()
        {
            File.WriteAllText(Path.Combine(root, "empty.pst"), "");
            File.WriteAllText(Path.Combine(root, "notes.pst"), "not a pst file");
            ViewController vc = null;

            // NSAlert text goes to standard output, so the alert is read from the captured output.
            string output = TestWindow.Output(() => vc = ClickNextAndWait(root + "_D"));

            Assert.Contains("No valid pst/ost file found.", output);
            Assert.False(vc.NextButton.Enabled);
            Assert.Equal(root + "{}", Tree(vc, null));
        }

        [Fact]
        public void StopAbortsTheScan()
        {
            ViewController vc = TestWindow.Load();
            vc.inputList.Add(enron);
            // Stop starts out disabled after loading, so the test enables it before clicking.
            vc.Tab2StopButton.Enabled = true;

            vc.Tab2StopButton.PerformClick(vc);

            // The click comes before any scan starts, so the aborted state is already set and
            // FillDataforTab2 returns 2; the status update then runs on this thread.
            Assert.Equal(2, vc.FillDataforTab2());
            vc.Tab2UIStatusUpdatePostOLMScan();
            Assert.Equal("File(s) scanning is aborted", vc.Tab2WaitMessage2.StringValue);
            Assert.False(vc.Tab2StopButton.Enabled);
        }

        [Fact]
        public void FindNodeWithoutTheInputFolderNodeChangesNothing()
        {
            ViewController vc = TestWindow.Load();
            Node superNode = vc.nodeTree;
            int index = 5;

            // With no node for the input folder, FindNode returns 0 and leaves both ref arguments
            // exactly as they were passed in.
            Assert.Equal(0, vc.FindNode(ref superNode, "/in", "/in/a/x.pst", ref index));
            Assert.Same(vc.nodeTree, superNode);
            Assert.Equal(5, index);
        }
    }
}
