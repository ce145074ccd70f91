/*
 * Login dialog that collects a username, password and absolute service URL, pre-filling them from
 * a per-user registry subkey and writing them back when OK is pressed. The constructor loads
 * stored values, each text change re-evaluates whether OK is enabled, and the OK handler trims the
 * inputs, exposes them as properties, saves them and closes with DialogResult.OK. The password is
 * stored as bytes encrypted with the Windows data protection API for the current user.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using log4net;

namespace PodcastDiscovery
{
    public partial class FrmLogin : Form
    {
        private readonly string _registrySubKey;
        private readonly ILog _log;

        public string Username { get; private set; }
        public string Password { get; private set; }
        public string ServiceSite { get; private set; }

        /// <summary>
        /// Controls must exist before stored values are put into them, and the log is checked
        /// before loading because load errors are written to it.
        /// </summary>
        public FrmLogin(string registrySubKey, ILog log)
        {
            InitializeComponent();
            _registrySubKey = registrySubKey;
            _log = log ?? throw new ArgumentNullException(nameof(log));
            InitializeLoginParams();
            btnOK.Enabled = ValidateTextEntries();
        }

        private void InitializeLoginParams()
        {
            // A missing subkey is created with empty values, leaving the fields blank; an existing
            // one fills the fields.
            var rootKey = Registry.CurrentUser;
            var key = rootKey.OpenSubKey(_registrySubKey, true);
            if (key == null)
            {
                key = rootKey.CreateSubKey(_registrySubKey);
                if (key != null)
                {
                    key.SetValue("Username", "");
                    key.SetValue("Password", "");
                    key.SetValue("URL", "");
                }
            }
            else try
            {
                // A value that is not a string, or a password that cannot be decrypted for this
                // user, throws and is reported below; fields set before the failure keep their
                // text.
                txtUsername.Text = (string)key.GetValue("Username");
                // The password is kept encrypted for the current user; an unencrypted one is not read back.
                txtPassword.Text = key.GetValue("Password") is byte[] password
                    ? Encoding.UTF8.GetString(ProtectedData.Unprotect(password, null, DataProtectionScope.CurrentUser))
                    : "";
                txtServiceUrl.Text = (string)key.GetValue("URL");
            }
            catch (Exception ex)
            {
                var msg = "Error loading login data in registry: " + ex.Message;
                _log.Error(msg);
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The key is released whether it was opened or newly created; it is null when creation
            // failed.
            key?.Dispose();
        }

        private void SaveLoginParams()
        {
            try
            {
                // The key is normally created in the constructor; if it is missing, the throw
                // sends control to the same error report as other registry failures.
                using var key = Registry.CurrentUser.OpenSubKey(_registrySubKey, true);
                if (key == null)
                    throw new NullReferenceException("dumpReg");
                key.SetValue("Username", Username);
                // Encrypted with the current user scope, so loading can decrypt it only under the
                // same Windows user.
                key.SetValue("Password", ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.CurrentUser));
                key.SetValue("URL", ServiceSite);
            }
            catch (Exception ex)
            {
                var msg = "Error saving login data in registry: " + ex.Message;
                _log.Error(msg);
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = ValidateTextEntries();
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = ValidateTextEntries();
        }

        private void txtServiceUrl_TextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = ValidateTextEntries();
        }

        /// <summary>
        /// All three fields must be non-blank and the URL absolute: a value with a scheme such as
        /// https and a host passes, a bare host name fails.
        /// </summary>
        private bool ValidateTextEntries()
        {
            var usernameIsValid = !string.IsNullOrWhiteSpace(txtUsername.Text);
            var passwordIsValid = !string.IsNullOrWhiteSpace(txtPassword.Text);
            var urlIsValid = !string.IsNullOrWhiteSpace(txtServiceUrl.Text) &&
                             Uri.IsWellFormedUriString(txtServiceUrl.Text, UriKind.Absolute);
            return usernameIsValid && passwordIsValid && urlIsValid;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Values are trimmed, the password included, so leading or trailing spaces are neither
            // kept nor saved.
            this.Username = txtUsername.Text.Trim();
            this.Password = txtPassword.Text.Trim();
            this.ServiceSite = txtServiceUrl.Text.Trim();

            // A failed save is reported, but the dialog still closes with OK.
            SaveLoginParams();

            this.DialogResult = DialogResult.OK;
        }
    }
}
