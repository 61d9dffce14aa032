namespace Packing
{
    partial class NgFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblNgHeader = new System.Windows.Forms.Label();
            this.lblNgSubHeader = new System.Windows.Forms.Label();
            this.btnNgClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblNgHeader
            // 
            this.lblNgHeader.AutoSize = true;
            this.lblNgHeader.Font = new System.Drawing.Font("Segoe UI", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lblNgHeader.Location = new System.Drawing.Point(39, 41);
            this.lblNgHeader.Name = "lblNgHeader";
            this.lblNgHeader.Size = new System.Drawing.Size(332, 72);
            this.lblNgHeader.TabIndex = 0;
            this.lblNgHeader.Text = "lblNgHeader";
            // 
            // lblNgSubHeader
            // 
            this.lblNgSubHeader.AutoSize = true;
            this.lblNgSubHeader.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.lblNgSubHeader.Location = new System.Drawing.Point(99, 161);
            this.lblNgSubHeader.Name = "lblNgSubHeader";
            this.lblNgSubHeader.Size = new System.Drawing.Size(214, 37);
            this.lblNgSubHeader.TabIndex = 1;
            this.lblNgSubHeader.Text = "lblNgSubHeader";
            // 
            // btnNgClose
            // 
            this.btnNgClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(222)));
            this.btnNgClose.Location = new System.Drawing.Point(654, 292);
            this.btnNgClose.Name = "btnNgClose";
            this.btnNgClose.Size = new System.Drawing.Size(139, 110);
            this.btnNgClose.TabIndex = 2;
            this.btnNgClose.Text = "OK";
            this.btnNgClose.UseVisualStyleBackColor = true;
            this.btnNgClose.Click += new System.EventHandler(this.btnNgClose_Click);
            // 
            // NgFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Brown;
            this.ClientSize = new System.Drawing.Size(847, 443);
            this.Controls.Add(this.btnNgClose);
            this.Controls.Add(this.lblNgSubHeader);
            this.Controls.Add(this.lblNgHeader);
            this.Name = "NgFrm";
            this.Text = "NgFrm";
            this.Load += new System.EventHandler(this.NgFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblNgHeader;
        private System.Windows.Forms.Label lblNgSubHeader;
        private System.Windows.Forms.Button btnNgClose;
    }
}
