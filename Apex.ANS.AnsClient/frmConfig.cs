/*
 * Runs a dialog that links the ANS service to a customer install code and points the TD
 * configuration file at new inbox and outbox folders, storing the result through AppConfigUtils.
 * After the form opens, the first timer tick calls Populate, which fills the fields from stored
 * settings and picks a mode: first-time setup (validate a code, auto-configure, then Apply) or
 * update (Update and Rollback). Validation gets the customer details and nodes from a web service,
 * and PerformAutoConfig then finds and reads the TD file to propose folders. Apply backs up and
 * rewrites the TD file, then saves the settings; Rollback copies the backup back and clears the
 * stored keys.
 */
using Apex.ANS.AnsClient.Businesslayer;
using Apex.ANS.AnsClient.com.calravel_services.webservices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Apex.ANS.AnsClient
{
    public partial class frmConfig : Form
    {
        public frmConfig()
        {
            // The fields are filled later, on the first timer tick, not here.
            InitializeComponent();
        }

        private void uxValidateInstallCodeBtn_Click(object sender, EventArgs e)
        {
            // The button stays disabled after a successful validation, so a code can be validated
            // only once in this dialog; it is re-enabled only on failure.
            uxValidateInstallCodeBtn.Enabled = false;
            InstallationDetails details;
            if (!ValidateInstallCode(out details))
            {
                uxValidateInstallCodeBtn.Enabled = true;
                return;
            }

            uxCustNameTxt.Text = details.CustomerName;
            uxConnStrTxt.Text = details.ConnectionString;
            uxTdLiteChk.Checked = details.TurboLiteOutputFileFormat;
            uxAutoUpdateChk.Checked = details.AutoUpdateEnabled;
            uxRmsInstChk.Checked = details.RmsInstallation;
            // Each service node becomes an AnsNode with the other flags and strings empty. The
            // bound list is the object that WriteConfiguration later casts back to List<AnsNode>.
            List<AnsNode> nodes = new List<AnsNode>();
            foreach (NodeDetails node in details.NodeDetails)
            {
                AnsNode n = new AnsNode(node.NodeId, node.NodePwd, node.NodeExistingMobidem, false, "", "", "", "");
                nodes.Add(n);
            }

            uxNodeLst.DataSource = nodes;
            MessageBox.Show(this, "Welcome to AutoConnect, " + details.CustomerName, "Install Key Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);


            // Apply is shown only when the TD file was found and parsed. When the default folders
            // were used instead, it keeps whatever visibility Populate left it with.
            if (PerformAutoConfig())
            {
                uxApplyConfigBtn.Visible = true;
            }
        }

        private void uxInstallCodeTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && uxValidateInstallCodeBtn.Enabled)
            {
                // Enter in the code box runs validation while its button is enabled; the handler
                // does not use its sender or arguments.
                uxValidateInstallCodeBtn_Click(null, null);
            }
        }

        private void uxApplyConfigBtn_Click(object sender, EventArgs e)
        {
            // Both writes always run. The TD file is changed first, and the result is No if either
            // write fails. When the TD file was not changed, no TD config location or backup is
            // stored, so later runs do not take TD as redirected.
            DialogResult result = DialogResult.Yes;
            if (!WriteTdConfiguration())
            {
                result = DialogResult.No;
                uxTdConfigLocTxt.Text = "";
                uxTdBackupTxt.Text = "";
            }
            if (!WriteConfiguration(false))
            {
                result = DialogResult.No;
            }

            if (result == DialogResult.Yes)
            {
                MessageBox.Show(this, "Configuration Saved", "Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            DialogResult = result;
            Close();
        }

        private void ucUpdateConfigBtn_Click(object sender, EventArgs e)
        {
            // Only the settings are saved here, with update=true. The TD file, the folder keys and
            // the TD Lite flag stay as they were stored.
            DialogResult result = DialogResult.Yes;
            if (!WriteConfiguration(true))
            {
                result = DialogResult.No;
            }

            if (result == DialogResult.Yes)
            {
                MessageBox.Show(this, "Configuration Saved", "Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            DialogResult = result;
            Close();
        }

        bool ValidateInstallCode(out InstallationDetails details)
        {
            // details is null only on the length failure and the exception path; when the service
            // rejects the code, it is returned non-null.
            details = null;
            string installCode = uxInstallCodeTxt.Text.Trim();
            // Only the trimmed length is checked here; digits are not. The designer caps the box
            // at 6 characters.
            if (installCode.Length != 6)
            {
                MessageBox.Show(this, "Please enter a valid installation code (6 digit numerical)", "Missing / Incorrect Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            AnsClientWebService ws = new AnsClientWebService();
            NetworkCredential credentials = new NetworkCredential("webservices", "PASSWORD_PLACEHOLDER");
            ws.Credentials = credentials;

            try
            {
                // If the service returns null, reading ValidInstallId throws inside the try. That
                // case is reported as a communications error.
                details = ws.CheckInstallKey(installCode);
                if (!details.ValidInstallId)
                {
                    MessageBox.Show(this, details.ValidationError, "Invalid Code", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Could not contact the validation server, please try again", "Communications Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        void Populate()
        {
            // newConfig is true when an install code is stored at the root level, and updateConfig
            // is true when a TD config location is stored there. These are the same root keys that
            // WriteConfiguration writes with an empty section and Rollback clears.
            bool newConfig = !string.IsNullOrEmpty(AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.INSTALLCODE));
            bool updateConfig = !string.IsNullOrEmpty(AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION));


            if (newConfig)
            {
                uxInstallCodeTxt.Text = AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.INSTALLCODE);
                uxCustNameTxt.Text = AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.CUSTOMERNAME);
                uxConnStrTxt.Text = AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.CONNECTIONSTRING);

                decimal interval;
                // TryParse leaves 0 when the value is missing or unparsable, and a value of 0 or
                // less keeps the designer default. For example, a stored timeout of "0" leaves the
                // selector at 5.
                decimal.TryParse(AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.INTERVAL), out interval);
                if (interval > 0)
                    uxIntervalSel.Value = interval;
                decimal.TryParse(AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.CONN_TIMEOUT), out interval);
                if (interval > 0)
                    uxConnTimoutSel.Value = interval;

                uxNodeLst.DisplayMember = "NodeId";
                uxNodeLst.DataSource = AnsNode.FromConfiguration(AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.ANSNODES), false, "", "", "", "");
                // Clearing the selection stops the list from showing the first node as chosen
                // after binding.
                uxNodeLst.SelectedIndex = -1;

                uxValidateInstallCodeBtn.Enabled = false;
                uxInstallCodeTxt.Enabled = false;
                uxInstallCodeTxt.ReadOnly = true;
            }

            if (updateConfig)
            {
                // In update mode the folder group boxes are hidden, but their text boxes are still
                // filled, because Rollback and the saved settings refer to the same stored paths.
                uxCurrConfigGb.Visible = false;
                uxPropConfigGb.Visible = false;
                uxOpsInboxTxt.Text = AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.OPS_INBOX);
                uxOpsOutboxTxt.Text = AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.OPS_OUTBOX);
                uxTdOutTxt.Text = AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.TD_OUTBOX);
                uxTdBackupTxt.Text = AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP);
                uxTdConfigLocTxt.Text = AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION);

                uxRollbackBtn.Visible = true;
                ucUpdateConfigBtn.Visible = true;
                uxApplyConfigBtn.Visible = false;
            }

            // Auto-configuration runs when a code is stored but no TD location is. For example,
            // this happens after an Apply whose TD write failed, since that failure blanked the
            // location before the settings were saved.
            if (newConfig && !updateConfig)
            {
                PerformAutoConfig();
            }
        }

        /// <summary>
        /// Returns true once the path in the location box exists. When the file is missing, the
        /// user is asked to pick one. A picked file must contain at least one of the three
        /// upper-cased markers, or the user is asked again. Cancelling returns false.
        /// </summary>
        bool LocateTdConfigFile()
        {
            if (!File.Exists(uxTdConfigLocTxt.Text.Trim()))
            {
                MessageBox.Show(this, "TD configuration file not found.\n\nPlease locate the file manually", "Is TD8 Installed?", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // GetParent is taken on the current text, so the dialog opens in the folder of the
                // expected file, by default C:\TD.
                openFileDialog1.InitialDirectory = Directory.GetParent(uxTdConfigLocTxt.Text.Trim()).ToString();
                openFileDialog1.FileName = Path.GetFileName(uxTdConfigLocTxt.Text.Trim());
                openFileDialog1.Title = "Locate TD Configuration File";
                openFileDialog1.Filter = "Text files (*.txt)|*.txt";
                var result = openFileDialog1.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    var contents = File.ReadAllText(openFileDialog1.FileName).ToUpper();
                    if (!contents.Contains("TURBO DISPATCH") && !contents.Contains("BASIC DATA PATH") && !contents.Contains("PATH OVERRIDE"))
                    {
                        MessageBox.Show(this, "This is not a valid TD configuration file", "Invalid File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return LocateTdConfigFile();
                    }

                    // The accepted path goes into the box and the check is repeated. That call
                    // finds the file present, so the method falls through to return true.
                    uxTdConfigLocTxt.Text = openFileDialog1.FileName;
                    LocateTdConfigFile();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        bool PerformAutoConfig()
        {
            // Without a TD file, the fixed default folders are proposed: the RMS set when the
            // hidden RMS flag came back from validation, otherwise the TD set. The backup stays
            // empty and false is returned, so the validate handler does not reveal Apply.
            if (!LocateTdConfigFile())
            {
                string defaultInbox = @"C:\TD\DATA\Inbox";
                string defaultOutbox = @"C:\TD\DATA\TdOutbox";
                string defaultOpsInbox = @"C:\TD\DATA\Inbox";
                string defaultOpsOutbox = @"C:\TD\DATA\Outbox";

                if (uxRmsInstChk.Checked)
                {
                    defaultInbox = @"C:\RMS\RAM\Inbox";
                    defaultOutbox = @"C:\RMS\RAM\ErrorOut";
                    defaultOpsInbox = @"C:\RMS\RAM\Inbox";
                    defaultOpsOutbox = @"C:\RMS\RAM\Outbox";
                }

                MessageBox.Show(this, "AutoConnect will default all paths to default", "TD Configuration Not Possible", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // All four folders are created before they are shown, so the service finds them
                // present. CreateDirectory does nothing for folders that already exist, such as
                // the shared inbox path.
                Directory.CreateDirectory(defaultInbox);
                Directory.CreateDirectory(defaultOutbox);
                Directory.CreateDirectory(defaultOpsInbox);
                Directory.CreateDirectory(defaultOpsOutbox);

                uxCurrTdInboxTxt.Text = defaultInbox;
                uxCurrTdOutboxTxt.Text = defaultOutbox;
                uxTdBackupTxt.Text = "";
                uxOpsInboxTxt.Text = defaultOpsInbox;
                uxOpsOutboxTxt.Text = defaultOpsOutbox;
                uxTdOutTxt.Text = defaultOutbox;
                return false;
            }


            // A false result here means the file vanished after it was located, or it is empty.
            if (!TryTdConfig())
            {
                MessageBox.Show(this, "Invalid TD configuration file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // All OK
            return true;
        }

        bool TryTdConfig()
        {
            // Proposes a redirection. TD keeps its inbox but writes to a TdOutbox folder next to
            // its outbox, while ANS takes over TD's old inbox and outbox paths.
            if (File.Exists(uxTdConfigLocTxt.Text.Trim()))
            {
                string[] contents = File.ReadAllLines(uxTdConfigLocTxt.Text.Trim());
                if (contents.Length == 0)
                    return false;

                string tdInbox = TdUtils.GetConfigValue(contents, "Inbox");
                string tdOutbox = TdUtils.GetConfigValue(contents, "Outbox");

                if (string.IsNullOrEmpty(tdInbox) && string.IsNullOrEmpty(tdOutbox))
                {
                    // When neither key is set, both folders come from DataDir. For example,
                    // DataDir C:\TD\DATA gives C:\TD\DATA\Inbox and C:\TD\DATA\Outbox, and then a
                    // tdOut of C:\TD\DATA\TdOutbox.
                    string dataDir = TdUtils.GetConfigValue(contents, "DataDir");
                    tdInbox = Path.Combine(dataDir, "Inbox");
                    tdOutbox = Path.Combine(dataDir, "Outbox");
                }

                string opsInbox = tdInbox;
                string opsOutbox = tdOutbox;
                string tdOut = Path.Combine(Directory.GetParent(tdOutbox).ToString(), "TdOutbox");
                // The backup sits beside the config file and is named with a yyyyMMddHHmmss
                // timestamp followed by Config.txt, so each run gets a new name.
                string backup = Path.Combine(Directory.GetParent(uxTdConfigLocTxt.Text.Trim()).ToString(), string.Format("{0}Config.txt", DateTime.Now.ToString("yyyyMMddHHmmss")));

                // This handles a file whose outbox already points at TdOutbox. For example,
                // C:\TD\DATA\TdOutbox equals its own computed tdOut, so the ops outbox becomes
                // C:\TD\DATA\OUTBOX, upper-cased by the replace.
                if (opsOutbox.ToUpper() == tdOut.ToUpper() && opsOutbox.ToUpper().Contains("TDOUTBOX"))
                {
                    opsOutbox = opsOutbox.ToUpper().Replace("TDOUTBOX", "OUTBOX");
                }

                uxCurrTdInboxTxt.Text = tdInbox;
                uxCurrTdOutboxTxt.Text = tdOutbox;
                uxTdBackupTxt.Text = backup;

                uxOpsInboxTxt.Text = opsInbox;
                uxOpsOutboxTxt.Text = opsOutbox;
                uxTdOutTxt.Text = tdOut;

                return true;
            }

            return false;
        }

        bool WriteTdConfiguration()
        {
            try
            {
                // The backup is copied before anything is read or written, overwriting any file
                // with that name. If the copy throws, for example on an empty backup path, the TD
                // file is left unchanged.
                File.Copy(uxTdConfigLocTxt.Text.Trim(), uxTdBackupTxt.Text.Trim(), true);

                string[] contents = File.ReadAllLines(uxTdConfigLocTxt.Text.Trim());
                // TD's Inbox is set to the ops inbox, which is TD's current inbox, and its Outbox
                // to the TdOutbox folder. That folder is created before the file is saved, so TD
                // never points at a folder that does not exist.
                TdUtils.WriteConfigValue(ref contents, "Inbox", uxOpsInboxTxt.Text.Trim(), true);
                TdUtils.WriteConfigValue(ref contents, "Outbox", uxTdOutTxt.Text.Trim(), true);
                Directory.CreateDirectory(uxTdOutTxt.Text.Trim());

                // The TD file is replaced only here, after every earlier step has succeeded.
                File.WriteAllLines(uxTdConfigLocTxt.Text.Trim(), contents);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Unable to update the TD configuration file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
        }

        bool WriteConfiguration(bool update)
        {
            try
            {
                // The settings are written one by one. If a write throws partway through, the
                // earlier writes stay stored, no message is shown and false is returned.
                AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.INSTALLCODE, uxInstallCodeTxt.Text.Trim());
                AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.CONNECTIONSTRING, uxConnStrTxt.Text.Trim());
                AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.CUSTOMERNAME, uxCustNameTxt.Text.Trim());
                AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.INTERVAL, uxIntervalSel.Value.ToString());
                AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.CONN_TIMEOUT, uxConnTimoutSel.Value.ToString());
                AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.ANSNODES, AnsNode.ToConfiguration((List<AnsNode>)uxNodeLst.DataSource));

                // The folder keys, the TD location and the TD Lite flag are written only on Apply.
                // An update keeps the values stored the first time.
                if (!update)
                {
                    AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.OPS_INBOX, uxOpsInboxTxt.Text.Trim());
                    AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.OPS_OUTBOX, uxOpsOutboxTxt.Text.Trim());
                    AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.TD_OUTBOX, uxTdOutTxt.Text.Trim());
                    AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP, uxTdBackupTxt.Text.Trim());
                    AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION, uxTdConfigLocTxt.Text.Trim());
                    AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.TURBO_LITE, uxTdLiteChk.Checked.ToString());
                }
                
                // These root-level keys are the ones Populate reads to pick its mode, so writing
                // the TD location here is what moves the next opening into update mode.
                AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.INSTALLCODE, uxInstallCodeTxt.Text.Trim());
                AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP, uxTdBackupTxt.Text.Trim());
                AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION, uxTdConfigLocTxt.Text.Trim());
                AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.AUTO_UPDATE, uxAutoUpdateChk.Checked.ToString());


                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The designer enables the timer, so it fires shortly after the form opens. Disabling
            // it first makes Populate run only once, with the form already shown as the owner of
            // any message boxes and file dialogs.
            timer1.Enabled = false;
            Populate();
        }

        private void uxRollbackBtn_Click(object sender, EventArgs e)
        {
            // The service is stopped before the TD file is restored.
            AnsServiceController.StopService(false);

            try
            {
                // The stored location is overwritten with the stored backup. Both paths are read
                // from the root-level settings, not from the text boxes.
                File.Copy(AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP), AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION), true);
            }
            catch (Exception ex)
            {
                // A failed restore keeps the backup and the stored settings, so the rollback can
                // be tried again.
                MessageBox.Show(this, "Unable to restore the TD configuration file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // TD is restarted after the restore, so it starts again with its own folders.
            if (TdUtils.IsTdRunning())
            {
                TdUtils.RestartTd();
            }

            try
            {
                // Failing to delete the backup is ignored, because the settings that point to it
                // are cleared next anyway.
                File.Delete(AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP));
            }
            catch (Exception)
            { }


            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP, "");
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION, "");
            // Clearing the install code along with the TD keys returns the next opening to
            // first-time setup, with code entry and validation enabled.
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.INSTALLCODE, "");

            MessageBox.Show(this, "TD configuration rolled back and ANS service stopped", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // No is returned even on success, so the caller can tell a rollback apart from a saved
            // configuration.
            DialogResult = DialogResult.No;
            Close();
        }
    }
}
