/*
 * Tests the ViewController lookups: locating the Thunderbird mail folder under a temporary home,
 * matching names in the input lists, MD5 hashes and the duplicate hash list, the message
 * fingerprint, and building the folder node tree. xUnit makes a new instance of this class for
 * each test, so each test gets its own freshly loaded window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Aspose.Email.Mapi;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class LookupTests
    {
        readonly ViewController vc = TestWindow.Load();

        [Fact]
        public void FindThunderbirdPathFollowsProfilesIni()
        {
            // HOME points at an empty temporary folder, so the first lookup finds no Thunderbird
            // folder. The variable is shared by the whole process, which is one reason tests run
            // one at a time; the finally block restores it.
            string home = Directory.CreateTempSubdirectory("home").FullName;
            string oldHome = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                string thunderbird = home + "/Library/Thunderbird";
                Assert.Equal("Not Found", vc.FindThunderbirdPath());
                Assert.Equal(1, vc.TBInstallFlag);

                Directory.CreateDirectory(thunderbird + "/Profiles/abc.work");
                Directory.CreateDirectory(thunderbird + "/Profiles/xyz.default");
                File.WriteAllText(thunderbird + "/profiles.ini", "[Profile0]\nDefault=Profiles/abc.work\n");
                // The Default line of profiles.ini picks abc.work over the other profile, and a
                // match clears TBInstallFlag to 0.
                Assert.Equal(thunderbird + "/Profiles/abc.work/Mail/Local Folders", vc.FindThunderbirdPath());
                Assert.Equal(0, vc.TBInstallFlag);

                File.WriteAllText(thunderbird + "/profiles.ini", "[Profile0]\nDefault=Profiles/gone\n");
                // When Default names a profile folder that does not exist, the lookup falls back
                // to the existing xyz.default.
                Assert.Equal(thunderbird + "/Profiles/xyz.default/Mail/Local Folders", vc.FindThunderbirdPath());
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", oldHome);
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void FindFileInInputListsMatchesPartOrWholeEntry()
        {
            Assert.False(vc.FindFileInInputList("a.pst"));
            Assert.False(vc.FindFileInInputListFin("a.pst"));

            vc.inputList.Add("/x/data.pst");
            vc.inputListFin.Add("/x/data.pst");

            // FindFileInInputList accepts a part of an entry ("a.pst" lies inside "/x/data.pst"),
            // while the Fin variant below needs the whole entry.
            Assert.True(vc.FindFileInInputList("a.pst"));
            Assert.False(vc.FindFileInInputList("b.pst"));
            Assert.True(vc.FindFileInInputListFin("/x/data.pst"));
            Assert.False(vc.FindFileInInputListFin("data.pst"));
        }

        [Fact]
        public void HashesAndHashListLookUp()
        {
            // The digest comes back as uppercase hex, which is the form hashList entries must use.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", vc.GetMD5Hash("abc"));
            // Two accented spellings must give different hashes, which an encoding that replaced
            // non-ASCII characters would not.
            Assert.NotEqual(vc.GetMD5Hash("café"), vc.GetMD5Hash("cafè"));

            Assert.False(vc.FindStrInHashList("abc"));
            vc.hashList.Add("900150983CD24FB0D6963F7D28E17F72");
            Assert.True(vc.FindStrInHashList(vc.GetMD5Hash("abc")));
            // The lookup compares stored strings as they are and does not hash its argument, so
            // the raw "abc" misses.
            Assert.False(vc.FindStrInHashList("abc"));

            // The message fingerprint that is hashed tells attachments of one name apart by their data.
            vc.bEDupAtt = true;
            // The method is private, hence reflection, and its second parameter is a ref bool, so
            // MakeByRefType is needed to pick this overload.
            MethodInfo fingerprint = typeof(ViewController).GetMethod("getStringFromMessage", BindingFlags.NonPublic | BindingFlags.Instance,
                new[] { typeof(MapiMessage), typeof(bool).MakeByRefType() });
            Func<byte, object> withAttachment = data => fingerprint.Invoke(vc, new object[] { new MapiMessage
                { Attachments = new List<MapiAttachment> { new MapiAttachment { FileName = "a.txt", Content = new[] { data } } } }, false });
            // The two messages differ only in the single content byte of a same-named attachment.
            Assert.NotEqual(withAttachment(1), withAttachment(2));
        }

        [Fact]
        public void GetDir1AddsANodeForEachSubFolder()
        {
            string root = Directory.CreateTempSubdirectory("dirs").FullName;
            Directory.CreateDirectory(root + "/a/b");
            // With this length cut from each path, the nodes store paths relative to root with no
            // leading separator, such as "a/b".
            vc.strTempFolderLen = root.Length;
            long pid = 200;
            var node = new Node("top", root, 200, 101, 1, 0, 0);

            // pid starts at 200 and each new folder takes the next id, so a gets 201, b gets 202,
            // and pid ends on the last id handed out.
            vc.getDir1(root, ref pid, node);
            // The tree is already built in memory, so deleting the folders before the asserts does
            // not change it.
            Directory.Delete(root, true);

            Node a = Assert.Single(node.leaf);
            Node b = Assert.Single(a.leaf);
            Assert.Equal(new object[] { "a", "a", 201L, 200L, node }, new object[] { a.Name, a.Path, a.Id, a.ParentId, a.Parent });
            Assert.Equal(new object[] { "b", "a/b", 202L, 201L, a }, new object[] { b.Name, b.Path, b.Id, b.ParentId, b.Parent });
            Assert.Equal(202, pid);
            // getSubDirInfo splits the part of the file path below the base folder into the
            // subfolder and the file name.
            Assert.Equal(new[] { "b", "c.pst" }, vc.getSubDirInfo("/a", "/a/b/c.pst"));
        }
    }
}
