using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Common part of the assistant's pages: hosting in the main window's panel, the model
    /// listener and the buttons of the main window, which only the active page may set.
    /// </summary>
    public class UC_Page : UserControl, ModellListener, UC_Viewer
    {
        protected ALSAVEX_Config cfg;
        protected DlgCtrl mainDlg;
        bool isActive;

        public void UC_ViewerInit(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            this.mainDlg = mainDlg;
            this.cfg = cfg;
            this.Parent = parent;
            this.Width = parent.Width;
            this.Height = parent.Height;
        }

        protected void afterInit()
        {
            cfg.addListener(this);
        }

        /// <summary>
        /// A page that becomes active shows the model as it is now.
        /// </summary>
        public void setActive(bool boActive)
        {
            isActive = boActive;
            if (isActive)
            {
                hasChanged(cfg);
                Show();
            }
            else
            {
                Hide();
            }
            updateBtnEnebled();
        }

        protected void enableNext(bool boEnable)
        {
            if (isActive)
                mainDlg.enableNext(boEnable);
        }

        protected void enablePrev(bool boEnable)
        {
            if (isActive)
                mainDlg.enablePrev(boEnable);
        }

        protected void enableExit(bool boEnable)
        {
            if (isActive)
                mainDlg.enableExit(boEnable);
        }

        protected void setExitMode(bool boEnable)
        {
            if (isActive)
                mainDlg.setExitMode(boEnable);
        }

        public virtual void hasChanged(ALSAVEX_Config cfg)
        {
        }

        /// <summary>
        /// Back and Next are enabled, Exit closes the program.
        /// </summary>
        public virtual void updateBtnEnebled()
        {
            setExitMode(false);
            enableNext(true);
            enablePrev(true);
            enableExit(true);
        }
    }
}
