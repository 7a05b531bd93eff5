/*
 * Builds the tree nodes of the configurator. Each node carries a path read from the configuration
 * XML, an advanced flag and, optionally, a panel created for it that points back to the node. A
 * node built from XML takes its values only from an element with exactly three attributes. Such a
 * node is greyed out as locked when it is advanced and the project options hide advanced settings.
 * UpdateAccessState walks the subtree to lock or unlock nodes after the options change and passes
 * the options to each panel, while FreeResources walks the subtree to detach panels and clear
 * child nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ET9300Utilities.ET9300Project;
using System.Xml;
using System.Drawing;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Extended tree view node for the file list tree
    /// </summary>
    class ConfiguratorTreeNode : TreeNode, IDisposable
    {
        //Internal variables
        ConfiguratorBasicControl _LinkedControl;
        bool _NodeLocked;
        string _Path;
        bool _Advanced;
        SscToolMainWindow _Parent;

        //Property functions
        //Linked control
        protected internal ConfiguratorBasicControl LinkedControl
        {
            get { return _LinkedControl; }
            set 
            {
                // Assigning the same control again does nothing; a different one detaches the old
                // control from its container without disposing it.
                if(!object.ReferenceEquals(_LinkedControl, value))
                {
                    if ((_LinkedControl != null) && (_LinkedControl.Parent != null))
                        _LinkedControl.Parent.Controls.Remove(_LinkedControl);

                    _LinkedControl = value;
                }
            }
        }

        //Advanced nodes
        protected internal bool NodeLocked
        {
            get { return _NodeLocked; }
            set
            {
                // The color changes only when the lock state actually flips.
                if (!_NodeLocked.Equals(value))
                {
                    _NodeLocked = value;
                    if(_NodeLocked)
                        ForeColor = Color.Gray;
                    else
                        ForeColor = Color.Black;
                }

            }
        }

        
        //Node path
        protected internal string CfgPath
        {
            get { return _Path; }
        }


        //To String
        public override string ToString()
        {
            // Nodes built with default values have an empty, not null, path, so they return the
            // empty string here.
            if (_Path != null)
                return _Path;

            return base.ToString();
        }

        //Constructors
        protected internal ConfiguratorTreeNode(SlaveProject project, XmlNode xNode, SscToolMainWindow parent)
        {
            _Parent = parent;

            // Only elements with exactly three attributes are read; any other count falls back to
            // the default values.
            if (xNode.Attributes != null && xNode.Attributes.Count == 3)
            {
                XmlAttribute xAttrib = xNode.Attributes["Path"];

                if (xAttrib != null)
                {
                    _Path = ConfigXmlDoc.GetClearValue(xAttrib.Value);

                    // ControlType and Advanced are read only when a Path attribute exists; any
                    // ControlType other than SettingControl leaves the node without a panel.
                    xAttrib = xNode.Attributes["ControlType"];
                    if (xAttrib != null)
                    {
                        if (ConfigXmlDoc.GetClearValue(xAttrib.Value).Equals("SettingControl"))
                            _LinkedControl = new SettingControl(project, this, parent);
                        else
                            _LinkedControl = null;

                        xAttrib = xNode.Attributes["Advanced"];
                        _Advanced = false;
                        // If the value does not parse, TryParse stores false, so the node counts
                        // as not advanced.
                        if (xAttrib != null)
                            bool.TryParse(ConfigXmlDoc.GetClearValue(xAttrib.Value), out _Advanced);
                    }
                }
            }
            else
                SetDefaultValues();

            // Example: Advanced true with ShowAdvancedSettings false locks the node and turns it
            // gray; any other combination leaves it unlocked with its default color.
            NodeLocked = _Advanced && !project.Options.ShowAdvancedSettings;
        }
        /// <summary>
        /// Builds the project root node: ucType chooses the panel, and the name is the project file
        /// name without its extension, or a fixed name when there is no project file.
        /// </summary>
        protected internal ConfiguratorTreeNode(SlaveProject project, SscToolMainWindow parent, Type ucType)
        {
            SetDefaultValues();
            _Parent = parent;

            if (ucType == typeof(SettingControl))
                _LinkedControl = new SettingControl(project, this, parent);

            else if (ucType == typeof(ProjectControl))
                _LinkedControl = new ProjectControl(project, this, parent);

            if (!string.IsNullOrEmpty(project.ProjectFile))
                Name = System.IO.Path.GetFileNameWithoutExtension(project.ProjectFile);
            else
                Name = "EtherCAT Slave";

            Text = Name;
        }
        /// <summary>
        /// Ignores both arguments and yields a node with default values and no panel.
        /// </summary>
        protected internal ConfiguratorTreeNode(SlaveProject project, Type TControl)
        {
            SetDefaultValues();
        }
        protected internal ConfiguratorTreeNode()
        {
            SetDefaultValues();
        }

        //Destructor
        private void SetDefaultValues()
        {
            _Advanced = false;
            _Path = string.Empty;
            _NodeLocked = false;
            _LinkedControl = null;
            _Parent = null;
        }
        /// <summary>
        /// Only this node's own panel is disposed here; panels of child nodes only get
        /// FreeResources.
        /// </summary>
        public void Dispose()
        {
            FreeResources();

            if (_LinkedControl != null)
                _LinkedControl.Dispose();
        }
        protected internal void FreeResources()
        {
            //First free resources for subnodes recursive
            if (Nodes != null)
            {
                foreach (TreeNode subNode in Nodes)
                {
                    // This is an exact type match, so nodes of a derived type are skipped here,
                    // unlike in UpdateAccessState.
                    if (subNode.GetType().Equals(typeof(ConfiguratorTreeNode)))
                        ((ConfiguratorTreeNode)subNode).FreeResources();
                }
            }
            //Next free linked control
            if (LinkedControl != null)
                LinkedControl.FreeResources();


            // Children are cleared only after each one has freed its own resources in the loop
            // above.
            Nodes.Clear();
        }

        /// <summary>
        /// Children are updated before this node; the fields are then set directly, so the color is
        /// rewritten every time, unlike through NodeLocked.
        /// </summary>
        protected internal void UpdateAccessState(Options options)
        {
            //First update access state for subnodes recursive
            if (Nodes != null)
            {
                foreach (TreeNode subNode in Nodes)
                {
                    if(subNode is ConfiguratorTreeNode)
                        ((ConfiguratorTreeNode)subNode).UpdateAccessState(options);
                }
            }

            if (options.ShowAdvancedSettings || !_Advanced)
            {
                _NodeLocked = false;
                ForeColor = Color.Black;
            }
            else
            {
                _NodeLocked = true;
                ForeColor = Color.Gray;
                // A node that becomes locked while selected hands the selection to the first root
                // node.
                if ((TreeView.SelectedNode != null) && TreeView.SelectedNode.Equals(this))
                    TreeView.SelectedNode = TreeView.Nodes[0];
            }


            // The panel gets the options even when its node is locked.
            if (LinkedControl != null)
                LinkedControl.UpdateDataVisibility(options);
        }
    }
}
