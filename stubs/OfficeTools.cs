// Stand-in for the Office add-in runtime (Microsoft.Office.Tools, its Outlook and Ribbon parts, and
// Microsoft.Office.Core), which exists only inside Office on Windows. It holds just the members the
// add-in calls; the host in Host.cs plays the runtime's part with them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Imitates the Office ribbon and add-in runtime: a factory hands out ribbon controls, each
    /// ribbon registers itself with its factory when constructed, add-in and ribbon events fire
    /// through internal raisers the host calls, and a collection finds a ribbon by type, filtered
    /// by the window it loaded in when the collection was given one.
    /// </summary>
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    using Microsoft.Office.Tools.Ribbon;

    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }
    }

    public interface IFormRegion
    {
    }

    /// <summary>The add-in as the runtime sees it: created by the host, started and shut down.</summary>
    public abstract class OutlookAddInBase
    {
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>Asked once for each read window: the ribbons the add-in shows in it.</summary>
        protected internal abstract RibbonBase[] CreateRibbonObjects();

        /// <summary>This add-in has no form regions.</summary>
        public IList<IFormRegion> GetFormRegions()
        {
            return new List<IFormRegion>();
        }

        internal void OnStartup()
        {
            if (Startup != null) Startup(this, EventArgs.Empty);
        }

        internal void OnShutdown()
        {
            if (Shutdown != null) Shutdown(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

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

    public abstract class RibbonControl
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
    }

    public abstract class RibbonContainer : RibbonControl
    {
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

    public class RibbonTab : RibbonContainer
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonContainer
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonButton : RibbonControl
    {
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public string Description { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }

        public event RibbonControlEventHandler Click;

        public void PerformClick()
        {
            if (Click != null) Click(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonBase : Component
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; private set; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        /// <summary>The window the ribbon was loaded in.</summary>
        public object Context { get; internal set; }

        public event RibbonUIEventHandler Load;
        public event EventHandler Close;

        internal void OnLoad()
        {
            if (Load != null) Load(this, new RibbonUIEventArgs());
        }

        internal void OnClose()
        {
            if (Close != null) Close(this, EventArgs.Empty);
        }
    }

    /// <summary>The ribbons the runtime made, for all windows or for one window.</summary>
    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;
        private object context;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return factory.Ribbons.OfType<T>().FirstOrDefault(r => context == null || r.Context == context);
        }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            T collection = (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { factory }, null);
            collection.context = context;
            return collection;
        }
    }
}
