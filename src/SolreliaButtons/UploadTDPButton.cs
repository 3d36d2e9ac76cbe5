/*
 * Adds a ribbon button whose click opens the upload dialog modally and reports the outcome in a
 * message box.
 */
using System.Windows.Forms;
using Inventor;

namespace Solrelia.InventorAddIn.SolreliaButtons
{   
    internal class UploadTDPButton : Button
    {
        public UploadTDPButton(string displayName,
                               string internalName,
                               CommandTypesEnum cmdType,
                               string clientId,
                               string description = "",
                               string tooltip = "",
                               string iconName16x16 = "",
                               string iconName32x32 = "")
        : base(displayName, internalName, cmdType, clientId, description, tooltip, iconName16x16, iconName32x32)
        {
        }

        /// <summary>
        /// If the dialog cannot be created or shown, a generic error box appears and the method
        /// returns.
        /// </summary>
        protected override void ButtonDefinition_OnExecute(NameValueMap context)
        {
            Global.LogHandler.LogInfo("Launching Upload TDP dialog.");
            DialogResult dialogResult;

            try
            {
                UploadTDPDialog uploadTdpDlg = new();
                dialogResult = uploadTdpDlg.ShowDialog();
            }
            catch(Exception dialogException)
            {
                MessageBox.Show("Failed to launch TVP upload dialog.", "Error");
                return;
            }

            // OK reports success, and Abort shows the latest failure text kept by
            // UploadTDPCommands.ErrorMessage. Any other result, such as Cancel, shows nothing.
            switch (dialogResult)
            {
                case DialogResult.OK:
                    MessageBox.Show("TDP file sent to server.", "Info");
                    break;
                case DialogResult.Abort:
                    MessageBox.Show(Commands.UploadTDPCommands.ErrorMessage, "Error");
                    break;
            }
        }
    } // class
} // namespace
