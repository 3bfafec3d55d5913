// Stand-in for Microsoft.Office.Tools.Ribbon.RibbonBase and RibbonCollectionBase: a ribbon and the add-in's set of ribbons.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// What an add-in hands Office as one of its ribbons.
    /// </summary>
    public interface IRibbonExtension
    {
    }

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonUIEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// A ribbon built from the factory it is given; it is kept by that factory, where the add-in's
    /// ribbon collection finds it.
    /// </summary>
    public class RibbonBase : Component, IRibbonExtension
    {
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();

        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; private set; }

        /// <summary>
        /// The Office window (an inspector or explorer) the ribbon is shown in.
        /// </summary>
        public object Context { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The Office ribbon id the ribbon is shown for, e.g. "Microsoft.Outlook.Mail.Read".
        /// </summary>
        public string RibbonType { get; set; }

        public IList<RibbonTab> Tabs
        {
            get { return tabs; }
        }

        public event RibbonUIEventHandler Load;

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }
    }

    /// <summary>
    /// The ribbons of an add-in, looked up by type. The stand-in keeps one set of ribbons, so the
    /// collection for any window is this one.
    /// </summary>
    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return factory.Ribbons.OfType<T>().FirstOrDefault();
        }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)this;
        }
    }
}
