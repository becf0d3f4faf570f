/*
 * Windows Forms front end for an installer: it reads the current install state from Installer,
 * shows it, and turns clicks into install, uninstall, run, download and save-settings actions.
 * GetInfo is the central refresh. It compares the installed version with Installer.SourceVersion,
 * sets labels, visibility and _installMode, and can fill the input boxes with defaults. Install
 * and Uninstall check input on the UI thread, then hand the work to Installer on a thread-pool
 * task. Its state callbacks are marshalled back to ShowProgressbar, which disables the form while
 * work runs and calls GetInfo again when it ends. UpdateButtonState keeps the Install, Browse,
 * Clear and Download controls in step with the runtime path box and the two check boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Quavarel.Resilver.Installer
{
    public class FormMain : Form
    {
        /// <summary>
        /// Taken from the installer in the constructor; every action and failure path writes to it.
        /// </summary>
        private readonly Logger _logger;
        private readonly Installer _installer;
        /// <summary>
        /// Built once in the constructor and reused in the window title, labels and every message
        /// box caption or text that names the product.
        /// </summary>
        private readonly string _fullAppName;
        /// <summary>
        /// Selects what the Install button does against an existing install; None means nothing is
        /// installed yet.
        /// </summary>
        private enum InstallMode { None, Reinstall, Update }
        /// <summary>
        /// Assigned only in GetInfo. Install reads it to decide whether a confirmation is needed
        /// and which verb that confirmation uses.
        /// </summary>
        private InstallMode _installMode;

        private IContainer components;
        private Button btnInstall;
        private Label lblWelcome;
        private Button btnUninstall;
        private Button btnRun;
        private Label lblInstalledVersionLabel;
        private Label lblInstalledVersion;
        private Label lblCopyright;
        private Button btnClear;
        private Button btnBrowse;
        private TextBox tbSlRuntime;
        private CheckBox cbUseCustomConfiguration;
        private ProgressBar progressBar;
        private TextBox textBox;
        private Label lblSlRuntime;
        private Label lblStartupUrl;
        private TextBox tbStartupUrl;
        private Label lblStartupUrlHint;
        private LinkLabel llDownloadSl;
        private Label lblLicenseKeyHint;
        private Label lblLicenseKey;
        private TextBox tbLicenseKey;
        private ToolTip toolTip;
        private CheckBox cbAccept;
        private LinkLabel llLicenseAgreement;

        /// <summary>
        /// Only builds the controls and leaves _installer and _logger unset; the other constructor
        /// chains here first and then assigns them.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() creates the controls before their text is set. A null installer
        /// throws ArgumentNullException. _logger must be assigned before TryChangeIcon, whose catch
        /// block logs. Example: ApplicationName "Foo" gives "Resilver for Foo", so the title reads
        /// "Resilver for Foo Installer"; a blank or whitespace name gives plain "Resilver".
        /// </summary>
        public FormMain(string copyright, Installer installer) : this()
        {
            _installer = installer ?? throw new ArgumentNullException(nameof(installer));
            _logger = installer.Logger;
            TryChangeIcon();
            lblCopyright.Text = copyright;

            FormClosed += (s, e) =>
            {
                _logger.Information("Resilver Installer closed");
            };

            _fullAppName = !string.IsNullOrWhiteSpace(_installer.Settings.ApplicationName)
                                    ? "Resilver for " + _installer.Settings.ApplicationName
                                    : "Resilver";

            lblWelcome.Text = "Welcome to " + _fullAppName;
            lblLicenseKey.Text = _fullAppName + " License Key";
            Text = _fullAppName + " Installer";
        }

        /// <summary>
        /// A null or empty path keeps the icon from resources. Any exception while loading the file
        /// is logged and swallowed, so the form still opens with the default icon.
        /// </summary>
        private void TryChangeIcon()
        {
            try
            {
                if (!string.IsNullOrEmpty(_installer.ShortcutIconFile))
                {
                    Icon = new Icon(_installer.ShortcutIconFile);
                }
            }
            catch
            {
                _logger.Error("Cannot set custom application icon");
            }
        }

        /// <summary>
        /// Passes setDefaults only here, so the input boxes are filled once on first show. Later
        /// refreshes after install or download pass false and keep what the user typed.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            GetInfo(setDefaults: true);
            base.OnShown(e);
        }
        /// <summary>
        /// Ends with UpdateButtonState because the Download link's visibility depends on
        /// tbSlRuntime.Visible.
        /// </summary>
        private void ShowSlRuntimeInput(bool show)
        {
            btnBrowse.Visible = show;
            btnClear.Visible = show;
            lblSlRuntime.Visible = show;
            tbSlRuntime.Visible = show;
            UpdateButtonState();
        }

        private void ShowLicenseInput(bool show)
        {
            lblLicenseKey.Visible = show;
            lblLicenseKeyHint.Visible = show;
            tbLicenseKey.Visible = show;
            UpdateButtonState();
        }

        private void GetInfo(bool setDefaults = false)
        {
            var installInfo = _installer.GetCurrentInstallInfo();
            var installedVersion = installInfo.Version;
            var notInstalled = installedVersion == null;
            var isTrial = string.IsNullOrEmpty(installInfo.LicenseKey);

            _logger.Information("Installed version: " + (notInstalled ? "None" : installedVersion.ToString()));

            lblInstalledVersion.Text = notInstalled
                    ? "None"
                    : string.Format("{0}{1} {2}",
                        isTrial ? "TRIAL " : "",
                        _fullAppName, installedVersion);

            lblInstalledVersionLabel.Visible = !notInstalled;
            lblInstalledVersion.Visible = !notInstalled;

            toolTip.SetToolTip(lblInstalledVersion, $"Installed on: {installInfo.InstallDate.ToLocalTime()}");

            btnUninstall.Visible = !notInstalled;
            btnRun.Visible = !notInstalled;

            // AllowUserOverrides alone decides whether the runtime path, startup URL and license
            // inputs are shown.
            ShowSlRuntimeInput(_installer.Settings.AllowUserOverrides);

            lblStartupUrl.Visible = _installer.Settings.AllowUserOverrides;
            lblStartupUrlHint.Visible = _installer.Settings.AllowUserOverrides;
            tbStartupUrl.Visible = _installer.Settings.AllowUserOverrides;
            ShowLicenseInput(_installer.Settings.AllowUserOverrides);

            // Hides the custom-configuration box again if the Ctrl+Shift click on the path box
            // revealed it but overrides are not allowed.
            if (cbUseCustomConfiguration.Visible && !_installer.Settings.AllowUserOverrides)
            {
                cbUseCustomConfiguration.Visible = false;
            }

            if (notInstalled)
            {
                btnInstall.Text = string.Format("Install Version {0}", _installer.SourceVersion);
                btnUninstall.Enabled = false;
                btnRun.Enabled = false;
                _installMode = InstallMode.None;

                // Defaults are written only when asked for. A configured installer source wins;
                // otherwise the path from DetectSilverlightInstaller is used, even if that is
                // empty.
                if (setDefaults)
                {
                    if (!string.IsNullOrWhiteSpace(_installer.Settings.SilverlightInstallerSource))
                    {
                        tbSlRuntime.Text = _installer.Settings.SilverlightInstallerSource;
                    }
                    else
                    {
                        tbSlRuntime.Text = _installer.DetectSilverlightInstaller();
                    }

                    tbStartupUrl.Text = _installer.Settings.ApplicationUrl;
                    tbLicenseKey.Text = _installer.Settings.LicenseKey;
                }
            }
            else
            {
                // Example: source 2.1 against installed 2.0 selects Update. Equal versions select
                // Reinstall. If the source is older, neither branch runs, so the button text and
                // _installMode keep their earlier values.
                if (_installer.SourceVersion == installedVersion)
                {
                    btnInstall.Text = string.Format("Reinstall Version {0}", installedVersion);
                    _installMode = InstallMode.Reinstall;
                }
                else if (_installer.SourceVersion > installedVersion)
                {
                    btnInstall.Text = string.Format("Update to Version {0}", _installer.SourceVersion);
                    _installMode = InstallMode.Update;
                }

                btnUninstall.Enabled = true;
                btnRun.Enabled = true;

                // For an existing install, the boxes are filled from the recorded install info
                // rather than from Settings.
                if (setDefaults)
                {
                    tbSlRuntime.Text = installInfo.SlInstallerPath;
                    tbStartupUrl.Text = installInfo.StartupUrl;
                    tbLicenseKey.Text = installInfo.LicenseKey;
                }
            }

            // Puts focus on Install when nothing is installed and on Run otherwise, so Enter
            // triggers the likely next step.
            if (_installMode == InstallMode.None)
            {
                btnInstall.Focus();
            }
            else
            {
                btnRun.Focus();
            }
        }

        /// <summary>
        /// The checks run in a fixed order: license, runtime path, startup URL, then confirmation.
        /// Each failure shows a message and returns before any work starts.
        /// </summary>
        private void Install()
        {
            _logger.Information("Install invoked");
            // Only this copy, passed to ValidateLicenseKey, is upper-cased. The InstallInfo built
            // later stores the trimmed text as typed. An empty key selects the trial path.
            string licenseKey = tbLicenseKey.Text.Trim().ToUpper();

            if (licenseKey == string.Empty)
            {
                _logger.Information("Requested trial license installation");

                // Cancel aborts the whole install; OK falls through to the remaining checks with
                // no key.
                if (MessageBox.Show("No license key has been provided. If you continue then a fully functional TRIAL VERSION will be installed.\n\nThe TRAIL VERSION may only be used for testing purposes up to a period of 30 days. For production/commercial use you MUST obtain a valid license and reinstall the software.\n\nContinue with TRIAL installation?", "Confirm Trial installation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    _logger.Information("Trail aborted");
                    return;
                }
                else
                {
                    _logger.Information("Trail confirmed");
                }
            }
            else
            {
                // Unknown means the check could not complete and Invalid means the key was
                // rejected. Any other state lets the install continue.
                var licenseState = _installer.ValidateLicenseKey(licenseKey);

                if (licenseState == Installer.LicenseState.Unknown)
                {
                    _logger.Error("Cannot check license key");
                    MessageBox.Show("The license could not be verified.\n\nPlease make sure you are connected to the internet and retry in a few seconds.\n\nIf this error keeps occurring then clear the license key to install the trial version instead.", "Cannot check license", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else if (licenseState == Installer.LicenseState.Invalid)
                {
                    _logger.Error("Invalid license key");
                    tbLicenseKey.SelectAll();
                    MessageBox.Show("The specified license key is not valid for this version of Resilver. Please double check if you have entered the correct key or obtain a new license.", "Invalid license", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Shows the license box even when overrides hide it, so the user can correct
                    // the key.
                    ShowLicenseInput(true);
                    tbLicenseKey.Focus();
                    return;
                }
            }

            // An empty path passes; only a non-empty path must name an existing file.
            var slRuntime = tbSlRuntime.Text.Trim();

            if (!string.IsNullOrEmpty(slRuntime) && !File.Exists(slRuntime))
            {
                _logger.Error("Silverlight installer not found at \"" + slRuntime + "\"");
                tbSlRuntime.SelectAll();
                MessageBox.Show("The specified Silverlight installer could not be found or accessed. Please choose a different file.", "Invalid Configuration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ShowSlRuntimeInput(true);
                tbSlRuntime.Focus();
                return;
            }

            string startupUrl = tbStartupUrl.Text.Trim();

            // An empty URL is allowed. Otherwise it must be a well-formed absolute URI, so
            // "example.com/app" is rejected because it has no scheme.
            if (!string.IsNullOrEmpty(startupUrl) && !Uri.IsWellFormedUriString(startupUrl, UriKind.Absolute))
            {
                _logger.Error("Invalid startup URL \"" + startupUrl + "\"");
                tbStartupUrl.SelectAll();
                MessageBox.Show("The specified Startup URL is invalid. Please specify a differt URL or leave the setting empty.", "Invalid Configuration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                tbStartupUrl.Focus();
                return;
            }

            // A fresh install needs no extra prompt. Reinstall and Update ask first, with the verb
            // taken from _installMode.
            if (_installMode != InstallMode.None)
            {
                var action = _installMode == InstallMode.Update ? "updated" : "reinstalled";

                if (MessageBox.Show(_fullAppName + " will be " + action + ". Continue?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    _logger.Information("User canceled");
                    return;
                }
            }

            // Installation runs off the UI thread, so the boxes are read here. BeginInvoke posts each
            // state report back to the UI thread, because controls may only be touched there.
            var installInfo = new InstallInfo
            {
                Version = _installer.SourceVersion,
                SlInstallerPath = slRuntime,
                StartupUrl = startupUrl,
                LicenseKey = tbLicenseKey.Text.Trim(),
                InstallDate = DateTime.UtcNow
            };

            // The task is not awaited, so Install returns at once. Progress, success and failure
            // reach the user only through the state callback.
            Task.Run(() =>
            {
                _installer.Install(installInfo, state =>
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        // Started shows the marquee and disables the form. Any other state
                        // re-enables it and refreshes through GetInfo without resetting the boxes.
                        // Completed then offers to run, and every other state is reported as a
                        // failure.
                        if (state == InstallState.Started)
                        {
                            ShowProgressbar(true);
                        }
                        else
                        {
                            ShowProgressbar(false);

                            if (state == InstallState.Completed)
                            {
                                // Yes runs the app, No closes the installer, and Cancel leaves the
                                // form open.
                                var result = MessageBox.Show("Successfully installed. Run " + _fullAppName + " now?", _fullAppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);

                                if (result == DialogResult.Yes)
                                {
                                    Run();
                                }
                                else if (result == DialogResult.No)
                                {
                                    Close();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Installation failed. Check logs for details.", _fullAppName + " Installation Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }));
                });
            });
        }

        /// <summary>
        /// Only the current runtime path box is passed along. The version, URL and key play no part
        /// in uninstalling here.
        /// </summary>
        private void Uninstall()
        {
            _logger.Information("Uninstall invoked");

            if (MessageBox.Show("This will uninstall " + _fullAppName + ". Are you sure you want to continue?", "Uninstall " + _fullAppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                _logger.Information("User canceled");
                return;
            }

            var installInfo = new InstallInfo
            {
                SlInstallerPath = tbSlRuntime.Text
            };

            Task.Run(() =>
            {
                _installer.Uninstall(installInfo, state =>
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        if (state == InstallState.Started)
                        {
                            ShowProgressbar(true);
                        }
                        else
                        {
                            // Refreshes with updateDefaults, so GetInfo, now seeing no install,
                            // refills the boxes from Settings or detection.
                            ShowProgressbar(false, updateDefaults: true);

                            if (state == InstallState.Completed)
                            {
                                var result = MessageBox.Show("Successfully uninstalled. Exit " + _fullAppName + " installer now?", _fullAppName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                                if (result == DialogResult.Yes)
                                {
                                    Close();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Uninstallation failed. Check logs for details.", _fullAppName + " Uninstall Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }));
                });
            });
        }

        /// <summary>
        /// Completed closes the installer and Failed shows an error. Other states, such as Started,
        /// are ignored.
        /// </summary>
        private void Run()
        {
            _logger.Information("Run invoked");

            _installer.Run(state =>
            {
                if (state == InstallState.Completed)
                {
                    Close();
                }
                else if (state == InstallState.Failed)
                {
                    MessageBox.Show("Unable to start " + _fullAppName + ". Check logs for details.", "Start " + _fullAppName + " Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            });
        }

        /// <summary>
        /// Showing disables the whole form and sets the wait cursor. Hiding resets the bar,
        /// re-enables the form and always calls GetInfo, so every caller that hides it also gets
        /// fresh install state.
        /// </summary>
        private void ShowProgressbar(bool show, bool updateDefaults = false)
        {
            if (show)
            {
                progressBar.Style = ProgressBarStyle.Marquee;
                progressBar.MarqueeAnimationSpeed = 5;
                progressBar.Show();

                Enabled = false;
                Cursor = Cursors.WaitCursor;
            }
            else
            {
                progressBar.Hide();
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.MarqueeAnimationSpeed = 0;

                Enabled = true;
                Cursor = Cursors.Default;

                GetInfo(setDefaults: updateDefaults);
            }
        }

        /// <summary>
        /// The first filter entry narrows the list to the expected setup file name pattern. A
        /// chosen file is kept only if it exists and IsValidSlInstaller accepts it; otherwise the
        /// box keeps its old text.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = @"Silverlight Setup|Silverlight_x64*.exe|All executables (*.exe)|*.exe",
                Title = "Browse for Silverlight Setup"
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var installerPath = openFileDialog.FileName;
                var fileExists = File.Exists(installerPath);

                if (fileExists && !_installer.IsValidSlInstaller(installerPath))
                {
                    _logger.Error($"Non-supported Silverlight 5 installed selected \"{installerPath}\"");

                    MessageBox.Show(@"This is not a supported version of the Silverlight 5 Installer.", "Unsupported", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    fileExists = false;
                }

                if (fileExists)
                {
                    tbSlRuntime.Text = installerPath;
                }
            }
        }

        /// <summary>
        /// Copies the three boxes into Settings and persists them with WriteSettings, but only
        /// after the user answers Yes. It is reached through Ctrl+Shift on the Install button.
        /// </summary>
        private void SaveSettings()
        {
            if (MessageBox.Show("Write current configuration as default settings?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                _installer.Settings.SilverlightInstallerSource = tbSlRuntime.Text;
                _installer.Settings.ApplicationUrl = tbStartupUrl.Text;
                _installer.Settings.LicenseKey = tbLicenseKey.Text;

                _installer.WriteSettings();
            }
        }


        /// <summary>
        /// ModifierKeys must equal Shift+Control exactly; if Alt is also held, a normal install
        /// runs.
        /// </summary>
        private void btnInstall_Click(object sender, EventArgs e)
        {
            if (ModifierKeys == (Keys.Shift | Keys.Control))
            {
                SaveSettings();
            }
            else
            {
                Install();
            }
        }

        /// <summary>
        /// The same exact Ctrl+Shift check redirects Run to opening the install folder.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            if (ModifierKeys == (Keys.Shift | Keys.Control))
            {
                OpenInstallFolder();
            }
            else
            {
                Run();
            }
        }

        private void OpenInstallFolder()
        {
            _logger.Information("Open install folder invoked \"" + _installer.TargetDir + "\"");
            // Passes the folder path to Process.Start, which hands it to the shell to open.
            System.Diagnostics.Process.Start(_installer.TargetDir);
        }

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            Uninstall();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            tbSlRuntime.Text = string.Empty;
        }

        /// <summary>
        /// Toggling the custom configuration in either direction discards the runtime path.
        /// </summary>
        private void cbUseCustomConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            tbSlRuntime.Text = string.Empty;
            UpdateButtonState();
        }

        private void tbSlRuntime_TextChanged(object sender, EventArgs e)
        {
            UpdateButtonState();
        }

        /// <summary>
        /// Install needs the agreement accepted and either a runtime path or custom configuration.
        /// Example: empty path, custom unchecked, a download URL configured and the box visible:
        /// the Download link appears and Install stays disabled.
        /// </summary>
        private void UpdateButtonState()
        {
            var hasRuntime = !string.IsNullOrWhiteSpace(tbSlRuntime.Text);
            var hasDownload = !string.IsNullOrWhiteSpace(_installer.Settings.SilverlightInstallerDownloadUrl);

            llDownloadSl.Visible = tbSlRuntime.Visible && hasDownload && !hasRuntime && !cbUseCustomConfiguration.Checked;
            tbSlRuntime.Enabled = !cbUseCustomConfiguration.Checked;
            btnInstall.Enabled = (hasRuntime || cbUseCustomConfiguration.Checked) && cbAccept.Checked;
            btnBrowse.Enabled = !cbUseCustomConfiguration.Checked;
            btnClear.Enabled = hasRuntime;
        }

        /// <summary>
        /// The download runs on the UI thread while the form is disabled. The finally block
        /// re-enables the form even if DownloadSilverlight throws. That refresh passes setDefaults
        /// false, so it does not overwrite the downloaded path. A null or empty result counts as
        /// failure.
        /// </summary>
        private void llDownloadSl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (MessageBox.Show("This will attempt to download the Silverlight installer from a trusted online source. Continue?", "Confirm Download", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                try
                {
                    ShowProgressbar(true);
                    string downloaded = _installer.DownloadSilverlight();

                    if (string.IsNullOrEmpty(downloaded))
                    {
                        MessageBox.Show("The Silverlight installer could not be downloaded. Please download it manually or obtain a copy through your organization.", "Download Failed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        tbSlRuntime.Text = downloaded;
                    }
                }
                finally
                {
                    ShowProgressbar(false);
                }
            }
        }

        /// <summary>
        /// A Ctrl+Shift click on the path box or its label toggles the hidden custom-configuration
        /// box. Unchecking it fires CheckedChanged, which clears the path.
        /// </summary>
        private void tbSlRuntime_Click(object sender, EventArgs e)
        {
            if (ModifierKeys == (Keys.Shift | Keys.Control))
            {
                cbUseCustomConfiguration.Visible = !cbUseCustomConfiguration.Visible;

                if (cbUseCustomConfiguration.Checked)
                {
                    cbUseCustomConfiguration.Checked = false;
                }
            }
        }

        private void cbAccept_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonState();
        }

        /// <summary>
        /// Only an OK result from the agreement dialog checks Accept. Cancelling leaves the box as
        /// it was.
        /// </summary>
        private void llLicenseAgreement_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var form = new FormLicenseAgreement())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    cbAccept.Checked = true;
                }
            }
        }

        /// <summary>
        /// components holds the ToolTip, so it is disposed together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out all controls. Install, Uninstall, Run and Clear start disabled
        /// until GetInfo and UpdateButtonState enable them. The progress bar and
        /// custom-configuration box start hidden, and the intro text comes from resources.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FormMain));
            btnInstall = new Button();
            lblWelcome = new Label();
            btnUninstall = new Button();
            btnRun = new Button();
            lblInstalledVersionLabel = new Label();
            lblInstalledVersion = new Label();
            lblCopyright = new Label();
            btnClear = new Button();
            btnBrowse = new Button();
            tbSlRuntime = new TextBox();
            cbUseCustomConfiguration = new CheckBox();
            progressBar = new ProgressBar();
            textBox = new TextBox();
            lblSlRuntime = new Label();
            lblStartupUrl = new Label();
            tbStartupUrl = new TextBox();
            lblStartupUrlHint = new Label();
            llDownloadSl = new LinkLabel();
            lblLicenseKeyHint = new Label();
            lblLicenseKey = new Label();
            tbLicenseKey = new TextBox();
            toolTip = new ToolTip(components);
            cbAccept = new CheckBox();
            llLicenseAgreement = new LinkLabel();
            SuspendLayout();

            // btnInstall
            btnInstall.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnInstall.Enabled = false;
            btnInstall.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnInstall.Location = new Point(435, 349);
            btnInstall.Name = "btnInstall";
            btnInstall.Size = new Size(165, 40);
            btnInstall.TabIndex = 2;
            btnInstall.Text = "Install";
            btnInstall.UseVisualStyleBackColor = true;
            btnInstall.Click += btnInstall_Click;

            // lblWelcome
            lblWelcome.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblWelcome.AutoEllipsis = true;
            lblWelcome.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblWelcome.Location = new Point(12, 13);
            lblWelcome.Name = "lblWelcome";
            lblWelcome.Size = new Size(427, 15);
            lblWelcome.TabIndex = 1;
            lblWelcome.Text = "Welcome to Resilver";

            // btnUninstall
            btnUninstall.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnUninstall.Enabled = false;
            btnUninstall.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnUninstall.Location = new Point(317, 349);
            btnUninstall.Name = "btnUninstall";
            btnUninstall.Size = new Size(112, 40);
            btnUninstall.TabIndex = 1;
            btnUninstall.Text = "Uninstall";
            btnUninstall.UseVisualStyleBackColor = true;
            btnUninstall.Click += btnUninstall_Click;

            // btnRun
            btnRun.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRun.Enabled = false;
            btnRun.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnRun.Location = new Point(199, 349);
            btnRun.Name = "btnRun";
            btnRun.Size = new Size(112, 40);
            btnRun.TabIndex = 0;
            btnRun.Text = "Run";
            btnRun.UseVisualStyleBackColor = true;
            btnRun.Click += btnRun_Click;

            // lblInstalledVersionLabel
            lblInstalledVersionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblInstalledVersionLabel.AutoSize = true;
            lblInstalledVersionLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblInstalledVersionLabel.Location = new Point(12, 352);
            lblInstalledVersionLabel.Name = "lblInstalledVersionLabel";
            lblInstalledVersionLabel.Size = new Size(101, 15);
            lblInstalledVersionLabel.TabIndex = 7;
            lblInstalledVersionLabel.Text = "Installed version:";

            // lblInstalledVersion
            lblInstalledVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblInstalledVersion.AutoEllipsis = true;
            lblInstalledVersion.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblInstalledVersion.Location = new Point(12, 372);
            lblInstalledVersion.Margin = new Padding(0, 0, 3, 0);
            lblInstalledVersion.Name = "lblInstalledVersion";
            lblInstalledVersion.Size = new Size(182, 15);
            lblInstalledVersion.TabIndex = 10;
            lblInstalledVersion.Text = "None";

            // lblCopyright
            lblCopyright.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblCopyright.BackColor = Color.Transparent;
            lblCopyright.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblCopyright.ForeColor = SystemColors.ControlDarkDark;
            lblCopyright.Location = new Point(458, 13);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.Size = new Size(142, 15);
            lblCopyright.TabIndex = 12;
            lblCopyright.Text = "Copyright © 2021 Quavarel";
            lblCopyright.TextAlign = ContentAlignment.TopRight;

            // btnClear
            btnClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnClear.Enabled = false;
            btnClear.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnClear.Location = new Point(106, 151);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(88, 26);
            btnClear.TabIndex = 15;
            btnClear.Text = "Clear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;

            // btnBrowse
            btnBrowse.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnBrowse.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnBrowse.Location = new Point(12, 151);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(88, 26);
            btnBrowse.TabIndex = 14;
            btnBrowse.Text = "Browse...";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += btnBrowse_Click;

            // tbSlRuntime
            tbSlRuntime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbSlRuntime.BackColor = SystemColors.Window;
            tbSlRuntime.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbSlRuntime.Location = new Point(12, 121);
            tbSlRuntime.Name = "tbSlRuntime";
            tbSlRuntime.Size = new Size(588, 23);
            tbSlRuntime.TabIndex = 13;
            tbSlRuntime.TabStop = false;
            tbSlRuntime.Click += tbSlRuntime_Click;
            tbSlRuntime.TextChanged += tbSlRuntime_TextChanged;

            // cbUseCustomConfiguration
            cbUseCustomConfiguration.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cbUseCustomConfiguration.AutoSize = true;
            cbUseCustomConfiguration.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cbUseCustomConfiguration.ForeColor = SystemColors.GrayText;
            cbUseCustomConfiguration.Location = new Point(302, 100);
            cbUseCustomConfiguration.Name = "cbUseCustomConfiguration";
            cbUseCustomConfiguration.Size = new Size(298, 19);
            cbUseCustomConfiguration.TabIndex = 18;
            cbUseCustomConfiguration.TabStop = false;
            cbUseCustomConfiguration.Text = "Custom/manual configuration (not recommended)";
            cbUseCustomConfiguration.UseVisualStyleBackColor = true;
            cbUseCustomConfiguration.Visible = false;
            cbUseCustomConfiguration.CheckedChanged += cbUseCustomConfiguration_CheckedChanged;

            // progressBar
            progressBar.Dock = DockStyle.Top;
            progressBar.Location = new Point(0, 0);
            progressBar.MarqueeAnimationSpeed = 5;
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(612, 5);
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.TabIndex = 19;
            progressBar.Visible = false;

            // textBox
            textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox.BackColor = SystemColors.Window;
            textBox.BorderStyle = BorderStyle.None;
            textBox.Location = new Point(13, 38);
            textBox.Multiline = true;
            textBox.Name = "textBox";
            textBox.ReadOnly = true;
            textBox.Size = new Size(587, 56);
            textBox.TabIndex = 20;
            textBox.TabStop = false;
            textBox.Text = resources.GetString("textBox.Text");

            // lblSlRuntime
            lblSlRuntime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblSlRuntime.AutoSize = true;
            lblSlRuntime.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblSlRuntime.Location = new Point(12, 101);
            lblSlRuntime.Name = "lblSlRuntime";
            lblSlRuntime.Size = new Size(115, 15);
            lblSlRuntime.TabIndex = 21;
            lblSlRuntime.Text = "Silverlight Installer:";
            lblSlRuntime.Click += tbSlRuntime_Click;

            // lblStartupUrl
            lblStartupUrl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblStartupUrl.AutoSize = true;
            lblStartupUrl.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblStartupUrl.Location = new Point(12, 201);
            lblStartupUrl.Name = "lblStartupUrl";
            lblStartupUrl.Size = new Size(143, 15);
            lblStartupUrl.TabIndex = 23;
            lblStartupUrl.Text = "Startup Application URL:";

            // tbStartupUrl
            tbStartupUrl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbStartupUrl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbStartupUrl.Location = new Point(12, 221);
            tbStartupUrl.Name = "tbStartupUrl";
            tbStartupUrl.Size = new Size(588, 23);
            tbStartupUrl.TabIndex = 22;
            tbStartupUrl.Text = "https://demos.telerik.com/silverlight/";

            // lblStartupUrlHint
            lblStartupUrlHint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblStartupUrlHint.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblStartupUrlHint.ForeColor = SystemColors.GrayText;
            lblStartupUrlHint.Location = new Point(161, 201);
            lblStartupUrlHint.Name = "lblStartupUrlHint";
            lblStartupUrlHint.Size = new Size(439, 15);
            lblStartupUrlHint.TabIndex = 24;
            lblStartupUrlHint.Text = "Optional, can be changed later";
            lblStartupUrlHint.TextAlign = ContentAlignment.TopRight;

            // llDownloadSl
            llDownloadSl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            llDownloadSl.AutoSize = true;
            llDownloadSl.Location = new Point(129, 101);
            llDownloadSl.Name = "llDownloadSl";
            llDownloadSl.Size = new Size(61, 15);
            llDownloadSl.TabIndex = 25;
            llDownloadSl.TabStop = true;
            llDownloadSl.Text = "Download";
            llDownloadSl.LinkClicked += llDownloadSl_LinkClicked;

            // lblLicenseKeyHint
            lblLicenseKeyHint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblLicenseKeyHint.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblLicenseKeyHint.ForeColor = SystemColors.GrayText;
            lblLicenseKeyHint.Location = new Point(475, 261);
            lblLicenseKeyHint.Name = "lblLicenseKeyHint";
            lblLicenseKeyHint.Size = new Size(125, 15);
            lblLicenseKeyHint.TabIndex = 28;
            lblLicenseKeyHint.Text = "Leave empty for trial";
            lblLicenseKeyHint.TextAlign = ContentAlignment.TopRight;

            // lblLicenseKey
            lblLicenseKey.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblLicenseKey.AutoEllipsis = true;
            lblLicenseKey.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblLicenseKey.Location = new Point(12, 261);
            lblLicenseKey.Name = "lblLicenseKey";
            lblLicenseKey.Size = new Size(457, 15);
            lblLicenseKey.TabIndex = 27;
            lblLicenseKey.Text = "Resilver License Key:";

            // tbLicenseKey
            tbLicenseKey.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbLicenseKey.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbLicenseKey.Location = new Point(12, 281);
            tbLicenseKey.Name = "tbLicenseKey";
            tbLicenseKey.Size = new Size(588, 23);
            tbLicenseKey.TabIndex = 26;

            // cbAccept
            cbAccept.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cbAccept.AutoSize = true;
            cbAccept.Location = new Point(436, 326);
            cbAccept.Name = "cbAccept";
            cbAccept.Size = new Size(63, 19);
            cbAccept.TabIndex = 29;
            cbAccept.Text = "Accept";
            cbAccept.UseVisualStyleBackColor = true;
            cbAccept.CheckedChanged += cbAccept_CheckedChanged;

            // llLicenseAgreement
            llLicenseAgreement.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            llLicenseAgreement.AutoSize = true;
            llLicenseAgreement.Location = new Point(492, 327);
            llLicenseAgreement.Name = "llLicenseAgreement";
            llLicenseAgreement.Size = new Size(108, 15);
            llLicenseAgreement.TabIndex = 30;
            llLicenseAgreement.TabStop = true;
            llLicenseAgreement.Text = "License Agreement";
            llLicenseAgreement.LinkClicked += llLicenseAgreement_LinkClicked;

            // FormMain
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            ClientSize = new Size(612, 401);
            Controls.Add(llLicenseAgreement);
            Controls.Add(cbAccept);
            Controls.Add(lblLicenseKeyHint);
            Controls.Add(lblLicenseKey);
            Controls.Add(tbLicenseKey);
            Controls.Add(llDownloadSl);
            Controls.Add(lblStartupUrlHint);
            Controls.Add(lblStartupUrl);
            Controls.Add(tbStartupUrl);
            Controls.Add(lblSlRuntime);
            Controls.Add(progressBar);
            Controls.Add(cbUseCustomConfiguration);
            Controls.Add(btnClear);
            Controls.Add(btnBrowse);
            Controls.Add(tbSlRuntime);
            Controls.Add(lblCopyright);
            Controls.Add(lblInstalledVersion);
            Controls.Add(lblInstalledVersionLabel);
            Controls.Add(btnRun);
            Controls.Add(btnUninstall);
            Controls.Add(lblWelcome);
            Controls.Add(btnInstall);
            Controls.Add(textBox);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(620, 440);
            Name = "FormMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Resilver Installer";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
