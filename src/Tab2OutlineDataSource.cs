using System;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// Tab 2's outline data source: the children of a node are its NodeList, then its leaf; the top
    /// level is nodeTree's; each row shows the node's name.
    /// </summary>
    public class Tab2OutlineDataSource : NSOutlineViewDataSource
    {
        public Node nodeTree;

        public Tab2OutlineDataSource(Node nodeRoot)
        {
            nodeTree = nodeRoot;
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            Node node = (item == null) ? nodeTree : (Node)item;
            return node.NodeList.Count + node.leaf.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            Node node = (item == null) ? nodeTree : (Node)item;
            if (childIndex < node.NodeList.Count)
                return node.NodeList[(int)childIndex];
            return node.leaf[(int)childIndex - node.NodeList.Count];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return GetChildrenCount(outlineView, item) > 0;
        }

        public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return new NSString(((Node)item).Name);
        }
    }
}
