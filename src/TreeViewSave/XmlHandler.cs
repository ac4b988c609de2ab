/*
 * Saves the node texts of a TreeView to an XML file and rebuilds a TreeView from such a file.
 * Export writes a ROOT element holding nested TreeViewNode elements, each with the node's Text in
 * a "value" attribute. Import reads the children of the document element and rebuilds TreeNodes
 * with the same nesting. Only the Text of each node is stored, so other node properties are lost
 * on a round trip.
 */
using System.Windows.Forms;
using System.Xml;

namespace tManager.TreeViewSave
{
    public class XmlHandler
    {
        /// <summary>
        /// Shared with the recursive helpers, which create their elements from it. Each public
        /// method creates a new document before using it.
        /// </summary>
        private XmlDocument xmlDocument;
        /// <summary>
        /// Creates a new XmlHandler object.
        /// </summary>
        public XmlHandler()
        {
        }

        /// <summary>
        /// Menthod to export a treeView with all its nodes to an xml file.
        /// </summary>
        /// <param name="treeView">The TreeView to save.</param>
        /// <param name="path">The filepath.</param>
        public void TreeViewToXml(System.Windows.Forms.TreeView treeView, string path)
        {
            xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateElement("ROOT"));

            XmlRekursivExport(xmlDocument.DocumentElement, treeView.Nodes);

            xmlDocument.Save(path);
        }

        /// <summary>
        /// Method to import from an xml-file and create a TreeView with all the tree-nodes.
        /// </summary>
        /// <param name="path">The filepath.</param>
        /// <param name="treeView">The TreeView to put the saved entries into.</param>
        public void XmlToTreeView(string path, TreeView treeView)
        {
            xmlDocument = new XmlDocument();
            // With no resolver, external resources such as DTDs referenced by the file are not
            // fetched during Load.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(path);
            // Existing nodes are removed first, so an import replaces the tree instead of merging
            // into it.
            treeView.Nodes.Clear();

            // XmlDocument.DocumentElement is the "root" of the file
            XmlRekursivImport(treeView.Nodes, xmlDocument.DocumentElement.ChildNodes);
        }


        #region private methods

        /// <summary>
        /// Rekursive method to recursivly build the xml-file from a whole treeView
        /// </summary>
        /// <param name="nodeElement"></param>
        /// <param name="treeNodeCollection"></param>
        /// <returns></returns>
        private XmlNode XmlRekursivExport(XmlNode nodeElement, System.Windows.Forms.TreeNodeCollection treeNodeCollection)
        {
            // Returns the last element created at this level, or null for an empty collection.
            // Both callers ignore the result.
            XmlAttribute myAttribute;
            XmlNode xmlNode = null;

            foreach (System.Windows.Forms.TreeNode treeNode in treeNodeCollection)
            {
                xmlNode = xmlDocument.CreateElement("TreeViewNode");

                //Store value of node in an attribute
                myAttribute = xmlDocument.CreateAttribute("value");
                myAttribute.Value = treeNode.Text;
                xmlNode.Attributes.Append(myAttribute);

                //Ston node in xml-file
                if (nodeElement != null)
                    nodeElement.AppendChild(xmlNode);

                //if node has children then perform a recursive call
                if (treeNode.Nodes.Count > 0)
                {
                    // The new element becomes the parent, so child nodes are written inside it at
                    // the next level of nesting.
                    XmlRekursivExport(xmlNode, treeNode.Nodes);
                }
            }

            return xmlNode;
        }

        /// <summary>
        /// Recursive method to recursively import from an xml-file and build a TreeView object.
        /// </summary>
        /// <param name="elem">The TreeNode you want to give the tree-structure to.</param>
        /// <param name="xmlElem"></param>
        private void XmlRekursivImport(TreeNodeCollection elem, XmlNodeList xmlNodeList)
        {
            System.Windows.Forms.TreeNode tn;

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                // Every child of the nodes read here must be an element with a "value" attribute.
                // A text node, comment or element without that attribute leaves a null, which
                // throws a NullReferenceException.
                tn = new System.Windows.Forms.TreeNode(xmlNode.Attributes["value"].Value);

                if (xmlNode.ChildNodes.Count > 0)
                {
                    XmlRekursivImport(tn.Nodes, xmlNode.ChildNodes);
                }

                // Each node is added after its subtree is built, and siblings keep the order they
                // have in the file.
                elem.Add(tn);
            }
        }
        #endregion
    }
}
