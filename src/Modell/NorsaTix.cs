/*
 * Declares callback contracts: model items report a changed configuration through hasChanged,
 * dialogs are stepped and have their navigation buttons toggled, and viewers are switched active.
 */
using System.Windows.Forms;
using NorsaTix.Control;
using NorsaTix.Modell;

namespace NorsaTix.Modell {
    /// <summary>
    /// Zentrale Interfaces für das Versenden von Modelländerungen
    /// </summary>
    public interface ModellListener {
        void hasChanged(ALSAVEX_Config cfg);
    }
}

namespace NorsaTix.View {
    public interface DlgCtrl {
        void setExitMode(bool enable);
        void enableExit(bool enable);
        void enableNext(bool enable);
        void enablePrev(bool enable);
        void displayDlg(int idx);
        int getMaxDlg();
        void clearMaxDlg();
    }
    public interface UC_Viewer {
        void setActive(bool boActive);
    }
}
