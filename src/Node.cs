using System;
using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// One entry of Tab 2's tree: an input folder, a sub-folder, a pst/ost file or a mail folder.
    /// NodeList holds the folders and files under an input folder, leaf the mail folders of a data
    /// file and getDir1's folders.
    /// </summary>
    public class Node : NSObject
    {
        public String Name;
        public String Path;
        public long Id;
        public long ParentId;
        public int Type;
        public int FileIndex;
        public int ItemCount;
        public int State;
        public Node Parent;
        public List<Node> NodeList = new List<Node>();
        public List<Node> leaf = new List<Node>();

        public Node(String name, String path, long id, long parentId, int type, int fileIndex, int itemCount)
        {
            Name = name;
            Path = path;
            Id = id;
            ParentId = parentId;
            Type = type;
            FileIndex = fileIndex;
            ItemCount = itemCount;
        }
    }
}
