/*
 * Borderless error dialog that shows a header and a detail message, logs both as one error line
 * when built, and closes on OK.
 */
using Packing.lib.datasource;
using System;
using System.Windows.Forms;

namespace Packing
{
    public partial class NgFrm : Form
    {
        protected global::lib.LogWriter logger = global::lib.LogWriter.getInstance();

        public NgFrm(string header, string subHeader)
        {
            InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.None;
            lblNgHeader.Text = header;
            lblNgSubHeader.Text = subHeader;
            logger.Error($"{header} : {subHeader}");
        }

        private void btnNgClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void NgFrm_Load(object sender, EventArgs e)
        {
            // A width cap of 600 with height 0 (no limit) makes long detail text wrap downward
            // instead of widening past the form.
            lblNgSubHeader.MaximumSize = new System.Drawing.Size(600, 0);
            lblNgSubHeader.AutoSize = true;
        }
    }
}
