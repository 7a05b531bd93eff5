/*
 * Reads an ESI element of a configuration document and writes it back, and merges its content into
 * a device description. Each ESI element carries an optional target Path, a Userspecific flag, a
 * comment and several Value alternatives, and each alternative holds an optional active expression
 * plus raw XML child nodes. AddDeviceFragment picks the first alternative whose expression is
 * empty or true for the slave settings. It clones that alternative's nodes and substitutes
 * expressions in their attributes and texts. It then places the result under the Path node,
 * creating missing elements along the way. Attribute nodes are moved onto the target, while
 * DataType and Object entries that collide with existing ones are either replaced or dropped,
 * depending on the user flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ET9300Utilities.ET9300Project
{
    internal class EsiFragment
    {
        #region Property Path
        /// <summary>
        /// Member for the property <see cref="Path">Path</see>.
        /// </summary>
        private string _Path;
        /// <summary>
        /// This property gives the xml path in which the values shall be added or replaced.
        /// </summary>
        /// <remarks>
        /// If the property is null of empty, the values will be added to the passed node.
        /// </remarks>
        internal string Path
        {
            get { return _Path; }
        }
        #endregion

        #region Property FragmentValues
        /// <summary>
        /// Member for the property <see cref="FragmentValues">FragmentValues</see>.
        /// </summary>
        private List<EsiFragmentValue> _FragmentValues;

        /// <summary>
        /// This property gives contain possible values for the current fragment part.
        /// The values of the first <see cref="EsiFragmentValue">EsiFragmentValue</see> whose active expression is True will be used.
        /// </summary>
        internal List<EsiFragmentValue> FragmentValues
        {
            get { return _FragmentValues; }
        }

        private string _Comment;

        private bool _bUserFragment;

        internal bool bUserFragment
        {
            get { return _bUserFragment; }
            set { _bUserFragment = value; }
        }
        #endregion

        public override string ToString()
        {
            if (bUserFragment)
            {
                return "User | " + Path;
            }

            if (string.IsNullOrEmpty(Path))
            {
                return _Comment;
            }

            return Path + " (" + _Comment + ")";
        }

        internal EsiFragment(XmlNode esinode, SlaveSettingCollection settings)
        {
            SetDefaultValues();
            // A node with any other name leaves the defaults: a null path, no values and no
            // comment.
            if (esinode.Name == "ESI")
            {
                XmlAttribute fragment = esinode.Attributes["Path"];
                if (fragment != null)
                {
                    _Path = fragment.Value;
                }

                fragment = esinode.Attributes["Userspecific"];
                if (fragment != null)
                {
                    // TryParse accepts "true" or "false" in any letter case. Any other text leaves
                    // the flag false.
                    if (!Boolean.TryParse(fragment.Value, out _bUserFragment))
                    {
                        _bUserFragment = false;
                    }
                }
                else
                {
                    _bUserFragment = false;
                }

                // Only Value children and comments are read. When there are several comments, the
                // last one wins.
                for (int i = 0; i < esinode.ChildNodes.Count; i++)
                {
                    XmlNode childNode = esinode.ChildNodes[i];
                    if (childNode.Name == "Value")
                    {
                        _FragmentValues.Add(new EsiFragmentValue(childNode, settings));
                    }
                    else if (childNode.Name == "#comment")
                    {
                        _Comment = childNode.Value;
                    }
                }
            }
        }

        private void SetDefaultValues()
        {
            _Path = null;
            _FragmentValues = new List<EsiFragmentValue>();
            _Comment = string.Empty;
            _bUserFragment = false;
        }

        internal bool CreateXmlElement(XmlNode xParentNode)
        {
            ConfigXmlDoc xDocument;
            // Returns false without writing anything when the owner document is not a
            // ConfigXmlDoc, because EsiFragmentValue.CreateXmlElement needs that type.
            if (xParentNode.OwnerDocument is ConfigXmlDoc)
            {
                xDocument = (ConfigXmlDoc)xParentNode.OwnerDocument;
            }
            else
            {
                return false;
            }

            XmlNode esiNode = xDocument.CreateNode(XmlNodeType.Element, "ESI", null);

            // The attribute is written only when the flag is true. This is enough, because reading
            // treats a missing attribute as false.
            if (_bUserFragment)
            {
                XmlAttribute usattribute = xDocument.CreateAttribute("Userspecific");
                usattribute.Value = _bUserFragment.ToString();
                esiNode.Attributes.Append(usattribute);
            }

            if (!string.IsNullOrEmpty(_Path))
            {
                XmlAttribute fragment = xDocument.CreateAttribute("Path");
                fragment.Value = _Path;
                esiNode.Attributes.Append(fragment);
            }

            foreach (EsiFragmentValue fragmentvalue in _FragmentValues)
            {
                fragmentvalue.CreateXmlElement(xDocument, esiNode);
            }

            // The comment is appended after the Value children. Reading accepts a comment in any
            // position.
            if (!string.IsNullOrEmpty(_Comment))
            {
                XmlNode comment = xDocument.CreateNode(XmlNodeType.Comment, "Comment", null);
                comment.Value = _Comment;
                esiNode.AppendChild(comment);
            }

            xParentNode.AppendChild(esiNode);

            return true;
        }

        internal void AddDeviceFragment(XmlNode xDocNode, SlaveProject project)
        {
            List<XmlNode> usevalue = null;

            XmlDocument xDocument;

            // A document node has no OwnerDocument, so passing an XmlDocument itself is refused.
            if (xDocNode.OwnerDocument != null)
            {
                xDocument = xDocNode.OwnerDocument;
            }
            else
            {
                OnDumpToLogStream(LogLevel.Error, "Invalid xml document type " + xDocNode.ToString());
                throw new ArgumentException("Invalid xml document type");
            }

            // Alternatives are tried in list order, and the first non-null result wins. If no
            // alternative matches, nothing is added to the target.
            foreach (EsiFragmentValue fragmentValue in _FragmentValues)
            {
                usevalue = fragmentValue.GetValue(project.SlaveSettings);
                if (usevalue != null)
                {
                    break;
                }
            }

            if (usevalue != null)
            {
                XmlNode parent = xDocNode;
                if (!string.IsNullOrEmpty(_Path))
                {
                    // Use custom XPath
                    parent = makeXPath(xDocNode.OwnerDocument, xDocNode, _Path);
                }

                // overwrite is reset for every node, so one skipped DataType or Object does not
                // suppress the nodes that follow it.
                XmlNode fragmentnode;
                bool overwrite = false;
                foreach (XmlNode node in usevalue)
                {
                    overwrite = false;

                    // The values are clones that still belong to the configuration document, so
                    // they must be imported before they can be attached to the device description.
                    fragmentnode = xDocument.ImportNode(node, true);
                    if (fragmentnode.Name == "AttributeNode")
                    {
                        // Append moves each attribute out of the imported node, so the first one
                        // is taken until none is left.
                        while (fragmentnode.Attributes.Count > 0)
                        {
                            // XmlAttributeCollection.Append replaces an existing attribute of the
                            // same name, so these attributes overwrite values already on the
                            // target.
                            parent.Attributes.Append(fragmentnode.Attributes[0]);
                        }
                    }
                    else
                    {
                        if (fragmentnode.Name == "DataType")
                        {
                            // DataType entries are matched by the text of their Name child. For a
                            // user fragment, each matching existing DataType is removed so that
                            // the new one is appended in its place. Otherwise the new one is
                            // dropped and the existing one stays.
                            XmlElement name = fragmentnode["Name"];

                            foreach (XmlNode dt in parent.SelectNodes(_Path + "/DataType/Name"))
                            {
                                if (dt.InnerText == name.InnerText)
                                {
                                    if (bUserFragment)//Remove the parent in case this is a user fragment with precedence
                                    {
                                        parent.RemoveChild(dt.ParentNode);
                                    }
                                    else
                                    {
                                        overwrite = true;
                                    }
                                }
                            }
                        }
                        else if (fragmentnode.Name == "Object")
                        {
                            // Object entries are matched by the text of their Index child, with
                            // the same remove-or-drop rule as DataType.
                            XmlElement index = fragmentnode["Index"];

                            foreach (XmlNode dt in parent.SelectNodes(_Path + "/Object/Index"))
                            {
                                if (dt.InnerText == index.InnerText)
                                {
                                    if (bUserFragment)//Remove the parent in case this is a user fragment with precedence
                                    {
                                        parent.RemoveChild(dt.ParentNode);
                                    }
                                    else
                                    {
                                        overwrite = true;
                                    }
                                }
                            }
                        }

                        // Nodes other than DataType and Object are always appended, even when an
                        // equal node already exists.
                        if (!overwrite)
                        {
                            parent.AppendChild(fragmentnode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks or builds the element path below parent one segment at a time and returns the last
        /// element. For example, "/Descriptions/Devices/Device" on a parent named Descriptions is
        /// trimmed and split into three names. The first name matches the parent itself, so the
        /// walk continues with "Devices/Device". Devices and then Device are each looked up as
        /// children and created when absent. The empty remainder then ends the recursion.
        /// </summary>
        private static XmlNode makeXPath(XmlDocument xdoc, XmlNode parent, string xpath)
        {
            // split the path into individual node names
            string[] nodes = xpath.Trim(new char[] { '/' }).Split(new char[] { '/' });
            // pick the name of the root node from the path
            string name = nodes.First();
            // An empty path, or the end of the recursion, splits into a single empty name.
            if (string.IsNullOrEmpty(name))
            {
                // parent node is the target node
                return parent;
            }

            XmlNode node;
            // The segment is compared to the parent's own name first, so a path that starts with
            // the current element's name does not create a nested duplicate of it.
            if (parent.Name == name)
            {
                // root or sub node already exist(ed)
                node = parent;
            }
            else
            {
                // SelectSingleNode returns the first matching child. When an element of that name
                // already exists, it is reused rather than added again.
                if ((node = parent.SelectSingleNode(name)) == null)
                {
                    // create the node
                    node = parent.AppendChild(xdoc.CreateElement(name));
                }
            }

            // recurse
            string subpath = String.Join("/", nodes.Skip(1).ToArray());
            return makeXPath(xdoc, node, subpath);
        }

        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }
    }

    /// <summary>
    /// Holds one alternative of an ESI fragment: an optional active expression and the child nodes
    /// of its Value element, kept as a template.
    /// </summary>
    internal class EsiFragmentValue : AdminInstanceCheck
    {
        #region Property ActiveExpression
        /// <summary>
        /// Expression that decides whether the values of this fragment are used.
        /// </summary>
        private string _ActiveExpression;
        #endregion

        #region Property XmlValues
        /// <summary>
        /// Member for the property <see cref="XmlValues">XmlValues</see>.
        /// </summary>
        private XmlNodeList _XmlValues;

        internal XmlNodeList XmlValues
        {
            get { return _XmlValues; }
        }
        #endregion

        internal EsiFragmentValue(XmlNode fragmentvaluenode, SlaveSettingCollection settings)
            : base()
        {
            SetDefualtValues();

            if (fragmentvaluenode.Name == "Value")
            {
                XmlAttribute expression = fragmentvaluenode.Attributes["ActiveExpression"];
                if (expression != null)
                {
                    // Entity names in the expression are expanded through GetClearValue before it
                    // is stored.
                    _ActiveExpression = ConfigXmlDoc.GetClearValue(expression.Value);
                }
                // ChildNodes is a live list tied to the loaded configuration document. It is kept
                // by reference, not copied.
                _XmlValues = fragmentvaluenode.ChildNodes;
            }
        }

        private void SetDefualtValues()
        {
            _ActiveExpression = string.Empty;
            _XmlValues = null;
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(_ActiveExpression))
            {
                return "fixed ESI fragment";
            }
            else
            {
                return "Active if '" + _ActiveExpression + "'";
            }
        }

        internal bool CreateXmlElement(ConfigXmlDoc xParentDoc, XmlNode xparentNode)
        {

            XmlNode fragmentvaluenode = xParentDoc.CreateNode(XmlNodeType.Element, "Value", null);

            if (!string.IsNullOrEmpty(_ActiveExpression))
            {
                XmlAttribute fragmentvalue = xParentDoc.CreateAttribute("ActiveExpression");
                fragmentvalue.Value = _ActiveExpression;
                fragmentvaluenode.Attributes.Append(fragmentvalue);
            }

            foreach (XmlNode child in _XmlValues)
            {
                // The template nodes belong to the loaded document, so they are imported into the
                // target document before they are appended.
                fragmentvaluenode.AppendChild(xParentDoc.ImportNode(child, true));
            }

            xparentNode.AppendChild(fragmentvaluenode);
            return true;
        }

        internal List<XmlNode> GetValue(SlaveSettingCollection settings)
        {
            List<XmlNode> result = null;
            // An empty expression means the alternative is always active. Otherwise the expression
            // is evaluated against the settings without a trigger define.
            if ((string.IsNullOrEmpty(_ActiveExpression)) || (CodeGenerator.EvaluateBooleanExpression(null, _ActiveExpression, settings)))
            {
                result = new List<XmlNode>();

                foreach (XmlNode node in _XmlValues)
                {
                    // Cloning keeps the stored template unchanged while the substitution below
                    // rewrites the copy, so repeated calls start from the same content.
                    result.Add(node.Clone());
                    CreateDeviceFragment(result[result.Count - 1], settings, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Works depth-first, handling children before the node's own attributes and value. Text
        /// nodes carry their content in Value, while elements have a null Value and are skipped
        /// there. Exceptions are logged and not rethrown, so a failing node stays partly
        /// substituted while processing of its siblings continues.
        /// </summary>
        private void CreateDeviceFragment(XmlNode xNode, SlaveSettingCollection settings, bool updatevalue)
        {

            foreach (XmlNode node in xNode.ChildNodes)
            {
                CreateDeviceFragment(node, settings, updatevalue);
            }

            try
            {
                if (xNode.Attributes != null)
                {
                    string expression = string.Empty;

                    for (int j = 0; j < xNode.Attributes.Count; j++)
                    {
                        expression = ValueExpression.GetValue(xNode.Attributes[j].Value, settings, true);
                        if (updatevalue)
                        {
                            xNode.Attributes[j].Value = expression;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(xNode.Value))
                {
                    string value = ValueExpression.GetValue(xNode.Value, settings, true);
                    if (updatevalue)
                    {
                        xNode.Value = value;
                    }
                }

                // Runs after the children were substituted, so the Id text compared here is the
                // final one. When Id equals the literal, the scan stops and the image children are
                // kept. Any other Id sets the flag, and image-named children that follow it are
                // removed.
                if ((xNode.Name == "Vendor") & updatevalue)
                {
                    bool usedefaultvendorid = false;
                    string vendorid = string.Empty;

                    for (int i = 0; i < xNode.ChildNodes.Count; i++)
                    {
                        if (xNode.ChildNodes[i].Name == "Id")
                        {
                            vendorid = xNode.ChildNodes[i].InnerText;
                            if (xNode.ChildNodes[i].InnerText == "#xE0000002")
                            {
                                break;
                            }
                            usedefaultvendorid = true;
                        }
                        else if (xNode.ChildNodes[i].Name.Contains("Image"))
                        {
                            if (usedefaultvendorid)
                            {
                                xNode.RemoveChild(xNode.ChildNodes[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to update device description value : " + ex.ToString());
            }
        }
    }
}
