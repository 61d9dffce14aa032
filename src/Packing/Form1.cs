using System;
using System.Windows.Forms;

namespace Packing
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void btnReprint_Click(object sender, EventArgs e)
        {
            // ReprintFrm is borderless and centred on its parent, so it opens as a modal dialog.
            using (ReprintFrm reprintFrm = new ReprintFrm())
            {
                reprintFrm.ShowDialog(this);
            }
        }
    }
}
