namespace GreenyMail_Remake
{
    using System;
    using Microsoft.Office.Tools.Outlook;
    using Outlook = Microsoft.Office.Interop.Outlook;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    internal sealed partial class Globals
    {
        private static ThisRibbonCollection _ThisRibbonCollection;
        
        private Globals()
        {
        }
        
        internal static ThisAddIn ThisAddIn
        {
            get
            {
                return Globals._ThisAddIn;
            }
            set
            {
                if ((Globals._ThisAddIn == null))
                {
                    Globals._ThisAddIn = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static Factory Factory
        {
            get
            {
                return Globals._factory;
            }
            set
            {
                if ((Globals._factory == null))
                {
                    Globals._factory = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                if ((Globals._ThisRibbonCollection == null))
                {
                    Globals._ThisRibbonCollection = new ThisRibbonCollection(Globals._factory.GetRibbonFactory());
                }
                return Globals._ThisRibbonCollection;
            }
        }
        
        internal static ThisFormRegionCollection FormRegions
        {
            get
            {
                if ((Globals._ThisFormRegionCollection == null))
                {
                    Globals._ThisFormRegionCollection = new ThisFormRegionCollection(ThisAddIn.GetFormRegions());
                }
                return Globals._ThisFormRegionCollection;
            }
        }
    }
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector);
            }
        }
        
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer);
            }
        }
        
        internal Ribbon1 Ribbon1
        {
            get
            {
                return this.GetRibbon<Ribbon1>();
            }
        }
    }
}
