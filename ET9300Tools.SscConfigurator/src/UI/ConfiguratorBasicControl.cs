/*
 * Provides the common base for the configuration panels. Each panel holds the project, the tree
 * node it belongs to and the main window, and starts disabled and out of the tab order.
 * ShowControl switches a panel on and brings it to the front, and HideControl switches it off.
 * Derived panels override UpdateDataVisibility to react to option changes, and FreeResources
 * detaches a panel from its container. Status messages reach the main window only when one was
 * given.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ET9300Utilities.ET9300Project;
using System.ComponentModel;
using System.Drawing;

namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// Base class for the configuration controls
    /// </summary>
    internal class ConfiguratorBasicControl : UserControl
    {
        /// <summary>
        /// Shared with derived panels, which read it and may assign it again.
        /// </summary>
        internal SlaveProject _Project;
        internal ConfiguratorTreeNode LinkedNode;
        private SscToolMainWindow _ParentWindow;
        private System.ComponentModel.IContainer components;

        //Constructors
        protected internal ConfiguratorBasicControl(SlaveProject project, ConfiguratorTreeNode linkedNode, SscToolMainWindow parent)
        {
            InitializeComponent();

            _Project = project;
            LinkedNode = linkedNode;
            Dock = DockStyle.Fill;
            TabStop = false;
            // Panels stay disabled until ShowControl, so a panel that is docked but not shown
            // takes no input.
            Enabled = false;
            _ParentWindow = parent;
        }

        //Parent methods
        protected internal void UpdateParentWindowStatusBar(string text, Color backColor)
        {
            if(_ParentWindow != null)
                _ParentWindow.UpdateStatusStrip(text, backColor);
        }
        /// <summary>
        /// Resets the status bar background to the system control color along with the new text.
        /// </summary>
        protected internal void UpdateParentWindowStatusBar(string text)
        {
            if (_ParentWindow != null)
                _ParentWindow.UpdateStatusStrip(text, SystemColors.Control);
        }

        //Constructors
        protected internal ConfiguratorBasicControl()
        {
            // Parameterless constructor: no project, node or window is set, so status bar updates
            // are skipped because _ParentWindow stays null.
            _Project = null;
            LinkedNode = null;
            TabStop = false;
            Enabled = false;
        }

        //Destructor
        internal virtual void FreeResources()
        {
            // Only detaches the control from its container; it is not disposed here.
            if (Parent != null)
                Parent.Controls.Remove(this);
        }


        //Controls visibility
        internal virtual void ShowControl(Options options)
        {
            TabStop = true;
            Enabled = true;
            Dock = DockStyle.Fill;

            // Because the panel fills its parent, bringing it to the front puts it above any
            // sibling that also fills the parent.
            BringToFront();
        }
        internal virtual void HideControl(Options options)
        {
            // The panel stays in its container and keeps its z-order; only input and tab stops are
            // turned off.
            TabStop = false;
            Enabled = false;
        }
        /// <summary>
        /// Empty by default; ConfiguratorTreeNode.UpdateAccessState calls it with the current
        /// options so derived panels can adjust what they show.
        /// </summary>
        internal virtual void UpdateDataVisibility(Options options)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ConfiguratorBasicControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ConfiguratorBasicControl";
            this.Size = new System.Drawing.Size(379, 320);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
