/*
 * Welcome page of the wizard: a fixed text label introduces the steps, and the back button stays
 * off.
 */
using System.Windows.Forms;
using NorsaTix.Modell;

namespace NorsaTix.View
{
    /// <summary>
    /// Page 0: what the assistant does.
    /// </summary>
    public class UC_Welcome : UC_Page
    {
        private System.Windows.Forms.Label label1;

        public UC_Welcome(ALSAVEX_Config cfg, System.Windows.Forms.Control parent, DlgCtrl mainDlg)
        {
            UC_ViewerInit(cfg, parent, mainDlg);
            InitializeComponent();
            afterInit();
        }

        public override void updateBtnEnebled()
        {
            base.updateBtnEnebled();
            // Runs after the base method, so it overrides whatever the base enabled for the back
            // button.
            enablePrev(false);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // label1
            this.label1.Location = new System.Drawing.Point(18, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(660, 200);
            this.label1.TabIndex = 0;
            this.label1.Text = "Willkommen beim Konfigurationsassistenten für das Soundmodul.\r\n\r\n" +
                "Der Assistent bereitet das Verzeichnis der SD-Karte des Moduls vor. Schritt für Schritt wählen Sie " +
                "die Ressourcendateien, das Zielverzeichnis, die Klänge, die Eingänge und die logischen Kanäle mit " +
                "ihren Bedienmodellen und Kennlinien. Zum Schluss wird die Konfiguration auf Plausibilität geprüft " +
                "und in das Zielverzeichnis geschrieben.\r\n\r\nMit \"Weiter >\" geht es los.";
            // UC_Welcome
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "UC_Welcome";
            this.Size = new System.Drawing.Size(702, 419);
            this.ResumeLayout(false);
        }
    }
}
