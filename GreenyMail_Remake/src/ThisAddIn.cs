using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace GreenyMail_Remake
{
    /// <summary>
    /// The add-in the host creates. It publishes itself and the host's factory through Globals,
    /// holds Outlook's Application, and gives the host a new ribbon for each read window.
    /// </summary>
    public class ThisAddIn : OutlookAddInBase
    {
        internal Outlook.Application Application;

        public ThisAddIn(Factory factory, Outlook.Application application)
        {
            Globals.Factory = factory;
            Application = application;
            Globals.ThisAddIn = this;
        }

        protected override RibbonBase[] CreateRibbonObjects()
        {
            return new RibbonBase[] { new Ribbon1() };
        }
    }

    internal sealed partial class Globals
    {
        private static ThisAddIn _ThisAddIn;
        private static Factory _factory;
        private static ThisFormRegionCollection _ThisFormRegionCollection;
    }

    internal sealed partial class ThisRibbonCollection
    {
        internal ThisRibbonCollection(RibbonFactory factory) : base(factory)
        {
        }
    }

    internal sealed class ThisFormRegionCollection : ReadOnlyCollection<IFormRegion>
    {
        internal ThisFormRegionCollection(IList<IFormRegion> list) : base(list)
        {
        }
    }
}
