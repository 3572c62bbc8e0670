namespace Apex.ANS.AnsClient
{
    partial class frmConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConfig));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxRmsInstChk = new System.Windows.Forms.CheckBox();
            this.uxTdLiteChk = new System.Windows.Forms.CheckBox();
            this.uxAutoUpdateChk = new System.Windows.Forms.CheckBox();
            this.uxConnTimoutSel = new System.Windows.Forms.NumericUpDown();
            this.uxIntervalSel = new System.Windows.Forms.NumericUpDown();
            this.uxNodeLst = new System.Windows.Forms.ListBox();
            this.uxValidateInstallCodeBtn = new System.Windows.Forms.Button();
            this.uxConnStrTxt = new System.Windows.Forms.TextBox();
            this.uxCustNameTxt = new System.Windows.Forms.TextBox();
            this.uxInstallCodeTxt = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.uxCurrConfigGb = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.uxCurrTdOutboxTxt = new System.Windows.Forms.TextBox();
            this.uxTdConfigLocTxt = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.uxCurrTdInboxTxt = new System.Windows.Forms.TextBox();
            this.uxPropConfigGb = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.uxTdOutTxt = new System.Windows.Forms.TextBox();
            this.uxTdBackupTxt = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.uxOpsOutboxTxt = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.uxOpsInboxTxt = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.uxRollbackBtn = new System.Windows.Forms.Button();
            this.uxApplyConfigBtn = new System.Windows.Forms.Button();
            this.ucUpdateConfigBtn = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxConnTimoutSel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxIntervalSel)).BeginInit();
            this.uxCurrConfigGb.SuspendLayout();
            this.uxPropConfigGb.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uxRmsInstChk);
            this.groupBox1.Controls.Add(this.uxTdLiteChk);
            this.groupBox1.Controls.Add(this.uxAutoUpdateChk);
            this.groupBox1.Controls.Add(this.uxConnTimoutSel);
            this.groupBox1.Controls.Add(this.uxIntervalSel);
            this.groupBox1.Controls.Add(this.uxNodeLst);
            this.groupBox1.Controls.Add(this.uxValidateInstallCodeBtn);
            this.groupBox1.Controls.Add(this.uxConnStrTxt);
            this.groupBox1.Controls.Add(this.uxCustNameTxt);
            this.groupBox1.Controls.Add(this.uxInstallCodeTxt);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(464, 279);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Main Details";
            // 
            // uxRmsInstChk
            // 
            this.uxRmsInstChk.AutoSize = true;
            this.uxRmsInstChk.Location = new System.Drawing.Point(307, 244);
            this.uxRmsInstChk.Name = "uxRmsInstChk";
            this.uxRmsInstChk.Size = new System.Drawing.Size(56, 17);
            this.uxRmsInstChk.TabIndex = 6;
            this.uxRmsInstChk.Text = "RMS?";
            this.uxRmsInstChk.UseVisualStyleBackColor = true;
            this.uxRmsInstChk.Visible = false;
            // 
            // uxTdLiteChk
            // 
            this.uxTdLiteChk.AutoSize = true;
            this.uxTdLiteChk.Enabled = false;
            this.uxTdLiteChk.Location = new System.Drawing.Point(162, 244);
            this.uxTdLiteChk.Name = "uxTdLiteChk";
            this.uxTdLiteChk.Size = new System.Drawing.Size(120, 17);
            this.uxTdLiteChk.TabIndex = 5;
            this.uxTdLiteChk.Text = "TD Lite Output Files";
            this.uxTdLiteChk.UseVisualStyleBackColor = true;
            // 
            // uxAutoUpdateChk
            // 
            this.uxAutoUpdateChk.AutoSize = true;
            this.uxAutoUpdateChk.Enabled = false;
            this.uxAutoUpdateChk.Location = new System.Drawing.Point(19, 244);
            this.uxAutoUpdateChk.Name = "uxAutoUpdateChk";
            this.uxAutoUpdateChk.Size = new System.Drawing.Size(127, 17);
            this.uxAutoUpdateChk.TabIndex = 5;
            this.uxAutoUpdateChk.Text = "Auto Update enabled\r\n";
            this.uxAutoUpdateChk.UseVisualStyleBackColor = true;
            // 
            // uxConnTimoutSel
            // 
            this.uxConnTimoutSel.Location = new System.Drawing.Point(168, 214);
            this.uxConnTimoutSel.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.uxConnTimoutSel.Name = "uxConnTimoutSel";
            this.uxConnTimoutSel.Size = new System.Drawing.Size(52, 20);
            this.uxConnTimoutSel.TabIndex = 4;
            this.uxConnTimoutSel.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // uxIntervalSel
            // 
            this.uxIntervalSel.Location = new System.Drawing.Point(168, 189);
            this.uxIntervalSel.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxIntervalSel.Name = "uxIntervalSel";
            this.uxIntervalSel.Size = new System.Drawing.Size(52, 20);
            this.uxIntervalSel.TabIndex = 4;
            this.uxIntervalSel.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // uxNodeLst
            // 
            this.uxNodeLst.DisplayMember = "NodeId";
            this.uxNodeLst.Enabled = false;
            this.uxNodeLst.FormattingEnabled = true;
            this.uxNodeLst.Location = new System.Drawing.Point(114, 124);
            this.uxNodeLst.Name = "uxNodeLst";
            this.uxNodeLst.Size = new System.Drawing.Size(293, 56);
            this.uxNodeLst.TabIndex = 3;
            // 
            // uxValidateInstallCodeBtn
            // 
            this.uxValidateInstallCodeBtn.Location = new System.Drawing.Point(332, 17);
            this.uxValidateInstallCodeBtn.Name = "uxValidateInstallCodeBtn";
            this.uxValidateInstallCodeBtn.Size = new System.Drawing.Size(75, 23);
            this.uxValidateInstallCodeBtn.TabIndex = 2;
            this.uxValidateInstallCodeBtn.Text = "Validate";
            this.uxValidateInstallCodeBtn.UseVisualStyleBackColor = true;
            this.uxValidateInstallCodeBtn.Click += new System.EventHandler(this.uxValidateInstallCodeBtn_Click);
            // 
            // uxConnStrTxt
            // 
            this.uxConnStrTxt.Location = new System.Drawing.Point(114, 68);
            this.uxConnStrTxt.MaxLength = 6;
            this.uxConnStrTxt.Multiline = true;
            this.uxConnStrTxt.Name = "uxConnStrTxt";
            this.uxConnStrTxt.ReadOnly = true;
            this.uxConnStrTxt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uxConnStrTxt.Size = new System.Drawing.Size(293, 50);
            this.uxConnStrTxt.TabIndex = 999;
            // 
            // uxCustNameTxt
            // 
            this.uxCustNameTxt.Enabled = false;
            this.uxCustNameTxt.Location = new System.Drawing.Point(114, 45);
            this.uxCustNameTxt.MaxLength = 6;
            this.uxCustNameTxt.Name = "uxCustNameTxt";
            this.uxCustNameTxt.ReadOnly = true;
            this.uxCustNameTxt.Size = new System.Drawing.Size(293, 20);
            this.uxCustNameTxt.TabIndex = 1;
            this.uxCustNameTxt.WordWrap = false;
            // 
            // uxInstallCodeTxt
            // 
            this.uxInstallCodeTxt.Location = new System.Drawing.Point(114, 20);
            this.uxInstallCodeTxt.MaxLength = 6;
            this.uxInstallCodeTxt.Name = "uxInstallCodeTxt";
            this.uxInstallCodeTxt.Size = new System.Drawing.Size(100, 20);
            this.uxInstallCodeTxt.TabIndex = 1;
            this.uxInstallCodeTxt.WordWrap = false;
            this.uxInstallCodeTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.uxInstallCodeTxt_KeyPress);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(222, 213);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(150, 23);
            this.label13.TabIndex = 0;
            this.label13.Text = "minutes.  (0 for no notification)";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(18, 213);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(157, 23);
            this.label12.TabIndex = 0;
            this.label12.Text = "Notify loss of connection after:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(18, 186);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(106, 23);
            this.label11.TabIndex = 0;
            this.label11.Text = "Poll Interval (Secs):";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(18, 121);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 23);
            this.label4.TabIndex = 0;
            this.label4.Text = "ANS Nodes:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(18, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 23);
            this.label3.TabIndex = 0;
            this.label3.Text = "ANS Connection:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(18, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 23);
            this.label2.TabIndex = 0;
            this.label2.Text = "Customer Name:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.Blue;
            this.label5.Location = new System.Drawing.Point(220, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(114, 23);
            this.label5.TabIndex = 0;
            this.label5.Text = "(Provided by Apex)";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(18, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Install Code:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uxCurrConfigGb
            // 
            this.uxCurrConfigGb.Controls.Add(this.label6);
            this.uxCurrConfigGb.Controls.Add(this.label7);
            this.uxCurrConfigGb.Controls.Add(this.uxCurrTdOutboxTxt);
            this.uxCurrConfigGb.Controls.Add(this.uxTdConfigLocTxt);
            this.uxCurrConfigGb.Controls.Add(this.label8);
            this.uxCurrConfigGb.Controls.Add(this.uxCurrTdInboxTxt);
            this.uxCurrConfigGb.Location = new System.Drawing.Point(12, 297);
            this.uxCurrConfigGb.Name = "uxCurrConfigGb";
            this.uxCurrConfigGb.Size = new System.Drawing.Size(464, 107);
            this.uxCurrConfigGb.TabIndex = 3;
            this.uxCurrConfigGb.TabStop = false;
            this.uxCurrConfigGb.Text = "Current TD Folder Configuration";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 29);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "TD Config File:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 56);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Inbox:";
            // 
            // uxCurrTdOutboxTxt
            // 
            this.uxCurrTdOutboxTxt.Location = new System.Drawing.Point(110, 77);
            this.uxCurrTdOutboxTxt.Name = "uxCurrTdOutboxTxt";
            this.uxCurrTdOutboxTxt.ReadOnly = true;
            this.uxCurrTdOutboxTxt.Size = new System.Drawing.Size(338, 20);
            this.uxCurrTdOutboxTxt.TabIndex = 5;
            // 
            // uxTdConfigLocTxt
            // 
            this.uxTdConfigLocTxt.Location = new System.Drawing.Point(110, 25);
            this.uxTdConfigLocTxt.Name = "uxTdConfigLocTxt";
            this.uxTdConfigLocTxt.ReadOnly = true;
            this.uxTdConfigLocTxt.Size = new System.Drawing.Size(338, 20);
            this.uxTdConfigLocTxt.TabIndex = 1;
            this.uxTdConfigLocTxt.Text = "C:\\TD\\Config.txt";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(17, 81);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(44, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Outbox:";
            // 
            // uxCurrTdInboxTxt
            // 
            this.uxCurrTdInboxTxt.Location = new System.Drawing.Point(110, 52);
            this.uxCurrTdInboxTxt.Name = "uxCurrTdInboxTxt";
            this.uxCurrTdInboxTxt.ReadOnly = true;
            this.uxCurrTdInboxTxt.Size = new System.Drawing.Size(338, 20);
            this.uxCurrTdInboxTxt.TabIndex = 3;
            // 
            // uxPropConfigGb
            // 
            this.uxPropConfigGb.Controls.Add(this.label9);
            this.uxPropConfigGb.Controls.Add(this.uxTdOutTxt);
            this.uxPropConfigGb.Controls.Add(this.uxTdBackupTxt);
            this.uxPropConfigGb.Controls.Add(this.label10);
            this.uxPropConfigGb.Controls.Add(this.label15);
            this.uxPropConfigGb.Controls.Add(this.uxOpsOutboxTxt);
            this.uxPropConfigGb.Controls.Add(this.label14);
            this.uxPropConfigGb.Controls.Add(this.uxOpsInboxTxt);
            this.uxPropConfigGb.Location = new System.Drawing.Point(12, 414);
            this.uxPropConfigGb.Name = "uxPropConfigGb";
            this.uxPropConfigGb.Size = new System.Drawing.Size(464, 129);
            this.uxPropConfigGb.TabIndex = 4;
            this.uxPropConfigGb.TabStop = false;
            this.uxPropConfigGb.Text = "Proposed TD / ANS Configuration";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(14, 72);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(58, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Ops Inbox:";
            // 
            // uxTdOutTxt
            // 
            this.uxTdOutTxt.Location = new System.Drawing.Point(89, 43);
            this.uxTdOutTxt.Name = "uxTdOutTxt";
            this.uxTdOutTxt.ReadOnly = true;
            this.uxTdOutTxt.Size = new System.Drawing.Size(358, 20);
            this.uxTdOutTxt.TabIndex = 11;
            // 
            // uxTdBackupTxt
            // 
            this.uxTdBackupTxt.Location = new System.Drawing.Point(89, 19);
            this.uxTdBackupTxt.Name = "uxTdBackupTxt";
            this.uxTdBackupTxt.ReadOnly = true;
            this.uxTdBackupTxt.Size = new System.Drawing.Size(358, 20);
            this.uxTdBackupTxt.TabIndex = 11;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 46);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "TD Outbox:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(14, 22);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(65, 13);
            this.label15.TabIndex = 10;
            this.label15.Text = "TD Backup:";
            // 
            // uxOpsOutboxTxt
            // 
            this.uxOpsOutboxTxt.Location = new System.Drawing.Point(89, 94);
            this.uxOpsOutboxTxt.Name = "uxOpsOutboxTxt";
            this.uxOpsOutboxTxt.ReadOnly = true;
            this.uxOpsOutboxTxt.Size = new System.Drawing.Size(358, 20);
            this.uxOpsOutboxTxt.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(14, 98);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(66, 13);
            this.label14.TabIndex = 2;
            this.label14.Text = "Ops Outbox:";
            // 
            // uxOpsInboxTxt
            // 
            this.uxOpsInboxTxt.Location = new System.Drawing.Point(89, 68);
            this.uxOpsInboxTxt.Name = "uxOpsInboxTxt";
            this.uxOpsInboxTxt.ReadOnly = true;
            this.uxOpsInboxTxt.Size = new System.Drawing.Size(358, 20);
            this.uxOpsInboxTxt.TabIndex = 1;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // uxRollbackBtn
            // 
            this.uxRollbackBtn.Location = new System.Drawing.Point(12, 551);
            this.uxRollbackBtn.Name = "uxRollbackBtn";
            this.uxRollbackBtn.Size = new System.Drawing.Size(132, 23);
            this.uxRollbackBtn.TabIndex = 2;
            this.uxRollbackBtn.Text = "Rollback Configuration";
            this.uxRollbackBtn.UseVisualStyleBackColor = true;
            this.uxRollbackBtn.Visible = false;
            this.uxRollbackBtn.Click += new System.EventHandler(this.uxRollbackBtn_Click);
            // 
            // uxApplyConfigBtn
            // 
            this.uxApplyConfigBtn.Location = new System.Drawing.Point(344, 551);
            this.uxApplyConfigBtn.Name = "uxApplyConfigBtn";
            this.uxApplyConfigBtn.Size = new System.Drawing.Size(137, 23);
            this.uxApplyConfigBtn.TabIndex = 2;
            this.uxApplyConfigBtn.Text = "Apply Configuration";
            this.uxApplyConfigBtn.UseVisualStyleBackColor = true;
            this.uxApplyConfigBtn.Click += new System.EventHandler(this.uxApplyConfigBtn_Click);
            // 
            // ucUpdateConfigBtn
            // 
            this.ucUpdateConfigBtn.Location = new System.Drawing.Point(344, 551);
            this.ucUpdateConfigBtn.Name = "ucUpdateConfigBtn";
            this.ucUpdateConfigBtn.Size = new System.Drawing.Size(137, 23);
            this.ucUpdateConfigBtn.TabIndex = 2;
            this.ucUpdateConfigBtn.Text = "Update Configuration";
            this.ucUpdateConfigBtn.UseVisualStyleBackColor = true;
            this.ucUpdateConfigBtn.Visible = false;
            this.ucUpdateConfigBtn.Click += new System.EventHandler(this.ucUpdateConfigBtn_Click);
            // 
            // frmConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 583);
            this.Controls.Add(this.uxPropConfigGb);
            this.Controls.Add(this.uxCurrConfigGb);
            this.Controls.Add(this.uxApplyConfigBtn);
            this.Controls.Add(this.uxRollbackBtn);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ucUpdateConfigBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AutoConnect Configuration";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxConnTimoutSel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxIntervalSel)).EndInit();
            this.uxCurrConfigGb.ResumeLayout(false);
            this.uxCurrConfigGb.PerformLayout();
            this.uxPropConfigGb.ResumeLayout(false);
            this.uxPropConfigGb.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox uxInstallCodeTxt;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox uxNodeLst;
        private System.Windows.Forms.Button uxValidateInstallCodeBtn;
        private System.Windows.Forms.TextBox uxConnStrTxt;
        private System.Windows.Forms.TextBox uxCustNameTxt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox uxCurrConfigGb;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox uxCurrTdOutboxTxt;
        private System.Windows.Forms.TextBox uxTdConfigLocTxt;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox uxCurrTdInboxTxt;
        private System.Windows.Forms.GroupBox uxPropConfigGb;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox uxOpsOutboxTxt;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox uxOpsInboxTxt;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox uxTdBackupTxt;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox uxTdOutTxt;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown uxIntervalSel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button uxRollbackBtn;
        private System.Windows.Forms.Button uxApplyConfigBtn;
        private System.Windows.Forms.NumericUpDown uxConnTimoutSel;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button ucUpdateConfigBtn;
        private System.Windows.Forms.CheckBox uxTdLiteChk;
        private System.Windows.Forms.CheckBox uxAutoUpdateChk;
        private System.Windows.Forms.CheckBox uxRmsInstChk;
    }
}
