// Stand-in for Microsoft.Office.Tools.Outlook: the add-in base class and the factory the VSTO runtime gives an add-in.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>
    /// Supplied by the runtime: makes the ribbon factory the add-in's ribbons are built with.
    /// </summary>
    public interface Factory
    {
        RibbonFactory GetRibbonFactory();
    }

    /// <summary>
    /// The add-in object the runtime creates with its factory and a provider of Outlook's host
    /// objects; the runtime asks it for its ribbons through CreateRibbonObjects.
    /// </summary>
    public class OutlookAddInBase
    {
        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider)
        {
            Factory = factory;
            ServiceProvider = serviceProvider;
        }

        public Factory Factory { get; private set; }

        protected IServiceProvider ServiceProvider { get; private set; }

        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[0];
        }
    }
}
