using System;
using System.Windows.Forms;

namespace TCPOscReader03
{
    /// <summary>
    /// Summary description for TCPOscReader.
    /// </summary>
    public partial class TCPOscReader03
    {
        private System.Windows.Forms.Label IPAddressText;
        private System.Windows.Forms.Label IPAddress;
        private System.Windows.Forms.Label TCPAddress;
        private System.Windows.Forms.Label local;
        internal System.Windows.Forms.TextBox IPAddressRemote;
        private System.Windows.Forms.Label remote;
        private System.Windows.Forms.Button ReadAllOscil;
        private System.Windows.Forms.ListBox Oscils;
        private System.Windows.Forms.Timer periodicTimer;
        private System.Windows.Forms.Timer timeoutTimer;
        private System.Windows.Forms.ListBox log;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button GenFlashFilesBtn;
        private System.Windows.Forms.Button ReadAllOscillFromFlash;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            } base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.IPAddressText = new System.Windows.Forms.Label();
            this.IPAddress = new System.Windows.Forms.Label();
            this.TCPAddress = new System.Windows.Forms.Label();
            this.local = new System.Windows.Forms.Label();
            this.IPAddressRemote = new System.Windows.Forms.TextBox();
            this.remote = new System.Windows.Forms.Label();
            this.ReadAllOscil = new System.Windows.Forms.Button();
            this.Oscils = new System.Windows.Forms.ListBox();
            this.periodicTimer = new System.Windows.Forms.Timer(this.components);
            this.timeoutTimer = new System.Windows.Forms.Timer(this.components);
            this.log = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.GenFlashFilesBtn = new System.Windows.Forms.Button();
            this.ReadAllOscillFromFlash = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // IPAddressText
            // 
            this.IPAddressText.AutoSize = true;
            this.IPAddressText.Location = new System.Drawing.Point(19, 35);
            this.IPAddressText.Name = "IPAddressText";
            this.IPAddressText.Size = new System.Drawing.Size(58, 13);
            this.IPAddressText.TabIndex = 1;
            this.IPAddressText.Text = "IP Address";
            // 
            // IPAddress
            // 
            this.IPAddress.AutoSize = true;
            this.IPAddress.Location = new System.Drawing.Point(95, 26);
            this.IPAddress.Name = "IPAddress";
            this.IPAddress.Size = new System.Drawing.Size(0, 13);
            this.IPAddress.TabIndex = 2;
            // 
            // TCPAddress
            // 
            this.TCPAddress.AutoSize = true;
            this.TCPAddress.Location = new System.Drawing.Point(101, 35);
            this.TCPAddress.Name = "TCPAddress";
            this.TCPAddress.Size = new System.Drawing.Size(44, 13);
            this.TCPAddress.TabIndex = 3;
            this.TCPAddress.Text = "address";
            // 
            // local
            // 
            this.local.AutoSize = true;
            this.local.Location = new System.Drawing.Point(110, 9);
            this.local.Name = "local";
            this.local.Size = new System.Drawing.Size(29, 13);
            this.local.TabIndex = 4;
            this.local.Text = "local";
            // 
            // IPAddressRemote
            // 
            this.IPAddressRemote.Location = new System.Drawing.Point(204, 32);
            this.IPAddressRemote.Name = "IPAddressRemote";
            this.IPAddressRemote.Size = new System.Drawing.Size(77, 20);
            this.IPAddressRemote.TabIndex = 5;
            this.IPAddressRemote.Text = "10.0.10.220";
            // 
            // remote
            // 
            this.remote.AutoSize = true;
            this.remote.Location = new System.Drawing.Point(220, 9);
            this.remote.Name = "remote";
            this.remote.Size = new System.Drawing.Size(39, 13);
            this.remote.TabIndex = 6;
            this.remote.Text = "remote";
            // 
            // ReadAllOscil
            // 
            this.ReadAllOscil.Location = new System.Drawing.Point(24, 66);
            this.ReadAllOscil.Name = "ReadAllOscil";
            this.ReadAllOscil.Size = new System.Drawing.Size(123, 69);
            this.ReadAllOscil.TabIndex = 7;
            this.ReadAllOscil.Text = "Прочитать \r\nвсе \r\nосциллограммы по TCP/IP";
            this.ReadAllOscil.UseVisualStyleBackColor = true;
            this.ReadAllOscil.Click += new System.EventHandler(this.ReadAllOscil_Click);
            // 
            // Oscils
            // 
            this.Oscils.FormattingEnabled = true;
            this.Oscils.Location = new System.Drawing.Point(171, 65);
            this.Oscils.Name = "Oscils";
            this.Oscils.ScrollAlwaysVisible = true;
            this.Oscils.Size = new System.Drawing.Size(276, 290);
            this.Oscils.TabIndex = 8;
            this.Oscils.SelectedIndexChanged += new System.EventHandler(this.Oscils_SelectedIndexChanged);
            // 
            // periodicTimer
            // 
            this.periodicTimer.Enabled = true;
            this.periodicTimer.Interval = 10;
            this.periodicTimer.Tick += new System.EventHandler(this.periodicTimer_Tick);
            // 
            // timeoutTimer
            // 
            this.timeoutTimer.Enabled = true;
            this.timeoutTimer.Interval = 1;
            this.timeoutTimer.Tick += new System.EventHandler(this.timeoutTimer_Tick);
            // 
            // log
            // 
            this.log.FormattingEnabled = true;
            this.log.Location = new System.Drawing.Point(22, 369);
            this.log.Name = "log";
            this.log.Size = new System.Drawing.Size(425, 95);
            this.log.TabIndex = 13;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(287, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "label1";
            // 
            // GenFlashFilesBtn
            // 
            this.GenFlashFilesBtn.Location = new System.Drawing.Point(24, 282);
            this.GenFlashFilesBtn.Name = "GenFlashFilesBtn";
            this.GenFlashFilesBtn.Size = new System.Drawing.Size(123, 69);
            this.GenFlashFilesBtn.TabIndex = 7;
            this.GenFlashFilesBtn.Text = "Создать файлы на Flash носителе";
            this.GenFlashFilesBtn.UseVisualStyleBackColor = true;
            this.GenFlashFilesBtn.Click += new System.EventHandler(this.GenFlashFilesBtn_Click);
            // 
            // ReadAllOscillFromFlash
            // 
            this.ReadAllOscillFromFlash.Location = new System.Drawing.Point(24, 174);
            this.ReadAllOscillFromFlash.Name = "ReadAllOscillFromFlash";
            this.ReadAllOscillFromFlash.Size = new System.Drawing.Size(123, 69);
            this.ReadAllOscillFromFlash.TabIndex = 7;
            this.ReadAllOscillFromFlash.Text = "Прочитать\r\n Flash носитель";
            this.ReadAllOscillFromFlash.UseVisualStyleBackColor = true;
            this.ReadAllOscillFromFlash.Click += new System.EventHandler(this.ReadAllOscillFromFlash_Click);
            // 
            // TCPOscReader03
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(471, 476);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.log);
            this.Controls.Add(this.Oscils);
            this.Controls.Add(GenFlashFilesBtn);
            this.Controls.Add(ReadAllOscillFromFlash);
            this.Controls.Add(this.ReadAllOscil);
            this.Controls.Add(this.remote);
            this.Controls.Add(this.IPAddressRemote);
            this.Controls.Add(this.local);
            this.Controls.Add(this.TCPAddress);
            this.Controls.Add(this.IPAddress);
            this.Controls.Add(this.IPAddressText);
            this.Name = "TCPOscReader03";
            this.Text = "TCPOscReader03";
            this.Load += new System.EventHandler(this.TCPOscReader_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TCPOscReader_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
