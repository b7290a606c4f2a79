/*
 * Hosts an assembly browser control inside a Visual Studio tool window pane. When the shell
 * creates the window, the pane asks the package's browser factory for a browser, skins it when a
 * skin service is available, and docks it in a lazily created panel. An info grid with a splitter
 * is then docked below the browser, and the pane registers itself with the package as the
 * IBrowserToolWindow service. Dispose removes that service, while refresh and clear requests are
 * passed on to the package's browser factory.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JalveVex.Windows.Forms;
namespace JalveVex.VSIntegrator
{
    using Interfaces;
    /// <summary>
    /// This is the class that implements the tool window.
    /// </summary>
    [Guid("A5307306-0918-4afd-84DF-9EB04BD6B86D")]
    public partial class BrowserToolWindow : BaseToolWindowPane, IBrowserToolWindow
    {
        /// <summary>
        /// Created on first access as a borderless panel that fills its parent, so Window and
        /// OnToolWindowCreated share the same instance.
        /// </summary>
        internal Panel Panel
        {
            get
            {
                if (_panel == null)
                {
                    _panel = new Panel();

                    _panel.BorderStyle = BorderStyle.None;
                    _panel.Dock = DockStyle.Fill;
                }
                return _panel;
            }
        }
        #region Package Members
        public BrowserToolWindow() {}
        protected override void Dispose(bool disposing)
        {
            // Undoes the registration made in OnToolWindowCreated, and only when the package is a
            // service container.
            IServiceContainer sc = Package as IServiceContainer;
            if (sc != null)
            {
                sc.RemoveService(typeof(IBrowserToolWindow));
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns null when the package is not a SpicesIntegrator, when the factory returns null,
        /// or when creation or skinning throws, so the window can still open empty.
        /// </summary>
        private AssemblyBrowser InitAssemblyBrowser()
        {            
            try
            {
                SpicesIntegrator si = Package as SpicesIntegrator;
                AssemblyBrowser ab = si != null ? si.AsmBrowserFactory.CreateBrowser(true) : null;       
                if(ab != null)
                {
                    // Skinning is optional; without the skin service the browser is used as the
                    // factory made it.
                    IAsmBrowserSkinInfo iABSI = servProvider.GetService(typeof(IAsmBrowserSkinInfo)) as IAsmBrowserSkinInfo;       
                    if(iABSI != null)
                        iABSI.ApplySkin(ab);
                }
                return ab;
            }
            catch(System.Exception)
            {
            }    
            return null;
        }
        override public void OnToolWindowCreated()
        {

            base.OnToolWindowCreated();
            this.Caption = "Assembly Browser";
            BitmapResourceID = 301;
            BitmapIndex = 5;
            System.IServiceProvider sp = Package;
            IServiceContainer sc = sp as IServiceContainer;
            if (sc != null)
            {
                // The browser must be added to Panel before InitInfoZone runs, because
                // InitInfoZone places its controls in the browser's parent and does nothing while
                // that parent is null.
                _ab = InitAssemblyBrowser();
                if (_ab != null)
                {
                    this.Panel.Controls.Add(_ab);                    
                    InitInfoZone();
                    _ab.Dock = DockStyle.Fill;
                    // The false argument keeps the service from being promoted to parent
                    // containers; registration happens only when a browser was created.
                    if (sc != null) sc.AddService(typeof(IBrowserToolWindow), this, false);                    
                }
            }

        }

        public override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                Panel pnl = this.Panel;
                return this.Panel;
            }
        }
        #endregion
        #region IBrowserToolWindow Members

        /// <summary>
        /// Runs only while no grid exists and the browser has a parent. The splitter is added
        /// before the grid, so under WinForms z-order docking the grid takes the bottom edge with
        /// the splitter just above it. Without the skin service no grid is created and _infoZone
        /// stays null.
        /// </summary>
        public void InitInfoZone()
        {            
            if(_ab != null)
            {
                Control parent = _ab.Parent;
                if(parent != null && _infoZone == null)
                {
                    Splitter s = new Splitter();
                    s.BorderStyle = BorderStyle.FixedSingle;
                    s.Dock = DockStyle.Bottom;
                    s.Height = 4;
                    parent.Controls.Add(s);
                    IAsmBrowserSkinInfo iABSI = servProvider.GetService(typeof(IAsmBrowserSkinInfo)) as IAsmBrowserSkinInfo;       
                    if (iABSI != null)
                    {
                        _infoZone = new AdvGrid();
                        iABSI.ApplyInfoZoneSkin(_infoZone);                
                    }
                    if(_infoZone != null)
                    {
                        _infoZone.Dock = DockStyle.Bottom;
                        parent.Controls.Add(_infoZone);
                    }
                }
            }

        }

        public Control GetInfoZone(bool showSplitter)
        {                        
            if(_infoZone == null)
                InitInfoZone();            
            // With showSplitter set, the grid gets a quarter of its parent's height, e.g. 400
            // pixels gives 100; the result may still be null.
            if(_infoZone != null && showSplitter)
            {
                Control parent = _infoZone.Parent;
                if(parent != null)
                    _infoZone.Height = parent.Height / 4;
            }

            return _infoZone;
        }

        public override void RefreshContents()
        {

            SpicesIntegrator si = Package as SpicesIntegrator;
            if(si != null)
            {
                // The factory refreshes all of its browsers, not only the one in this pane.
                si.AsmBrowserFactory.RefreshBrowsers(); 
            }
        }

        public override bool Enabled
        {
            get
            {
                // Reports false until the panel exists; setting the value before then has no
                // effect.
                if(_panel == null)
                    return false;
                return _panel.Enabled;
            }
            set
            {
                if(_panel != null)
                    _panel.Enabled = value;
            }
        }
        public override void ClearContents()
        {
            SpicesIntegrator si = Package as SpicesIntegrator;
            if(si != null)
            {
                si.AsmBrowserFactory.ClearBrowsers();   
            }
        }
        #endregion

    }
}
