// Stand-in for the VSTO ribbon controls (Microsoft.Office.Tools.Ribbon): tabs, groups and buttons as plain objects.
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// Makes the parts of a ribbon and keeps the ribbons made with it.
    /// </summary>
    public class RibbonFactory
    {
        private readonly List<RibbonBase> ribbons = new List<RibbonBase>();

        internal List<RibbonBase> Ribbons
        {
            get { return ribbons; }
        }

        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }
    }

    public enum RibbonControlIdType
    {
        Custom,
        Office
    }

    /// <summary>
    /// Whether a tab is the add-in's own or an existing Office tab.
    /// </summary>
    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonTab : RibbonComponent
    {
        private readonly RibbonControlId controlId = new RibbonControlId();
        private readonly List<RibbonGroup> groups = new List<RibbonGroup>();

        public RibbonControlId ControlId
        {
            get { return controlId; }
        }

        public IList<RibbonGroup> Groups
        {
            get { return groups; }
        }
    }

    public class RibbonGroup : RibbonComponent
    {
        private readonly List<RibbonControl> items = new List<RibbonControl>();

        public IList<RibbonControl> Items
        {
            get { return items; }
        }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonControlEventArgs : System.EventArgs
    {
    }

    public class RibbonButton : RibbonControl
    {
        public RibbonControlSize ControlSize { get; set; }

        public Image Image { get; set; }

        public bool ShowImage { get; set; }

        /// <summary>
        /// Nothing in this stub raises Click, so its handlers run only if test code invokes them.
        /// In VSTO, the runtime raises it when the user clicks the button.
        /// </summary>
        public event RibbonControlEventHandler Click;
    }
}
