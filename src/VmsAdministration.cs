/*
 * Main window of the administration tool. It shows a tree of configuration areas beside a tab
 * control, and each tree node and its tab page share one key ("general", "db", "mds", "opc",
 * "css", "security") in their Name, and for tabs also in Tag. The constructor applies the stored
 * UI culture, builds nodes and pages from the static Conf according to which services are present,
 * and opens only the general tab; any other tab is added when its node is clicked. Page change
 * events mark a tab dirty by appending "*" to its title. The save paths select each dirty tab,
 * dispatch on its Tag to write the matching service configuration, and then strip the star. The
 * static helpers log in to the local installation and supply the password dialogs that the login
 * calls back into.
 */
namespace AdministrationTool
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using AdministrationTool.Configuration;
    using SolneDor.Base;
    using SolneDor.BusinessLogic;
    using SolneDor.BusinessLogic.HeavyweightEntities;
    using SolneDor.ImageResources;
    using User = SolneDor.BusinessLogic.HeavyweightEntities.User;

    public partial class VmsAdministration : Form
    {
        /// <summary>
        /// One logger for the whole class. Its output only reaches the AdminTool.log file once
        /// InitLogger has run, which is why the constructor calls InitLogger before anything else.
        /// </summary>
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(VmsAdministration));

        /// <summary>
        /// Shared service configuration read by every page builder and every save method. The
        /// constructor replaces it with a fresh instance and calls Init on it before any page is
        /// built, so the pages see values loaded for this run.
        /// </summary>
        private static Configuration.Configuration Conf { get; set; } = new Configuration.Configuration();

        /// <summary>
        /// Stays Guid.Empty until InitEntityMgrProxy gets an OK result. FormClosed checks this
        /// value to decide whether there is an installation proxy to disconnect and dispose.
        /// </summary>
        public static Guid InstallationGuid { get; private set; }

        /// <summary>
        /// Initializes the Logger.
        /// </summary>
        protected SolneDor.Base.Error InitLogger()
        {
            // The log file goes to <installation dir>/log/AdminTool.log. The method returns OK
            // whatever LoggerFactory does.
            string dir = EnvironmentUtils.GetInstallationDirectory();
            LoggerFactory.InitFromFileOrDefault(string.Empty, FileUtils.CombinePath(dir, "log", "AdminTool.log"));
            return SolneDor.Base.Error.OK;
        }

        public VmsAdministration()
        {
            // Logging has to be set up first so that LogStart and the culture fallback below write
            // to the log file.
            this.InitLogger();

            LogStart();
            // The stored tool settings, the culture among them, are loaded into a static slot that
            // LanguageToolStripMenuItem_Click later updates and stores again.
            VmsAdministrationConf.Conf = VmsAdministrationConf.Load();

            // The culture must be set before InitializeComponent, because ApplyResources reads
            // CurrentUICulture to pick localized texts and layout. For example, a null stored
            // culture (which the language dialog can save for the Windows default) makes the
            // assignment throw. The catch then stores the thread's current culture instead.
            try
            {
                Thread.CurrentThread.CurrentCulture = VmsAdministrationConf.Conf.Culture;
                Thread.CurrentThread.CurrentUICulture = VmsAdministrationConf.Conf.Culture;
            }
            catch (Exception)
            {
                //If there is an error setting the language, change the configuration to 'current'
                VmsAdministrationConf.Conf.Culture = Thread.CurrentThread.CurrentCulture;
                VmsAdministrationConf.Conf.Store();
            }

            // A second guard: if the helper rejects the culture now in effect, the English culture
            // is used for this session only. The stored setting is left unchanged.
            if (!LocalizationHelper.IsValidCulture())
            {
                Log.Error("VmsAdministration", " " + Thread.CurrentThread.CurrentCulture.EnglishName + " is an invalid culture, switching to English.");
                var enCulture = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = enCulture;
                Thread.CurrentThread.CurrentUICulture = enCulture;
            }

            InitializeComponent();
            // These texts come from the shared text resources and not from the form's resx, so
            // they are set after InitializeComponent has applied the resx values.
            this.fileToolStripMenuItem.Text = SolneDor.TextResources.Resource1.AdminTool_File;
            SetSaveStripMenuItems();
            // The tab control stays hidden until a tab is actually added. It is shown again below
            // once the general tab exists, or on the first tree click.
            this.tabControl1.Visible = false;
            // Subscribed in code because the designer does not wire this event. The handler
            // decides whether the close menu applies to the tab under the mouse.
            this.contextMenuStrip1.Opening += this.ContextMenuStrip1_Opening;
            this.quitToolStripMenuItem.Text = SolneDor.TextResources.Resource1.Menu_Quit;
            this.languageToolStripMenuItem.Text = SolneDor.TextResources.Resource1.Menu_Change_Language;
            // The static property already holds an instance from its initializer. It is replaced
            // here so that Init runs on a clean object each time a window is built.
            Conf = new Configuration.Configuration();
            Conf.Init();
            DelegateUtils.SetDispatcherThread();

            // Fills the tree and creates every tab page. Only the general page is put into the tab
            // control here.
            this.GenerateTreeViewNodesAndTabPages();

            // Auto select the general page
            if (this._generalPageTab != null)
            {
                this.treeView.Focus();
                this.treeView.SelectedNode = this.treeView.Nodes["general"];
                this.tabControl1.TabPages.Add(this._generalPageTab);
                this.tabControl1.SelectedTab = this._generalPageTab;
                this.tabControl1.Visible = true;
                this.pictureBox1.Visible = true;
            }

            // GetImageFromStream returns null for a resource it cannot load, so a missing image
            // leaves the menu item without an icon instead of failing the constructor.
            this.languageToolStripMenuItem.Image = this.GetImageFromStream("SolneDor.ImageResources.AdminTool.Sprachauswahl_16x16.png");
            this.saveAllToolStripMenuItem.Image = this.GetImageFromStream("SolneDor.ImageResources.AdminTool.SaveAllHS.png");
            this.saveToolStripMenuItem.Image = this.GetImageFromStream("SolneDor.ImageResources.AdminTool.saveHS.png");
            this.quitToolStripMenuItem.Image = this.GetImageFromStream("SolneDor.ImageResources.AdminTool.Beenden_16.gif");
            // Items[0] is the single close entry that the designer adds to this context menu.
            this.contextMenuStrip1.Items[0].Image = this.GetImageFromStream("SolneDor.ImageResources.AdminTool.delete.ico");
        }

        private static void LogStart()
        {
            Log.Info("LogStart", "");
            Log.Info("LogStart", " ***********************************************************");
            Log.Info("LogStart", "*");
            Log.Info("LogStart", "* Start VMS Administration");
            Log.Info("LogStart", "*");
            Log.Info("LogStart", "*");
            try
            {
                // The version shown is that of the first installation ID. Any failure here, such
                // as an empty ID list, is swallowed so that the banner is still finished.
                Log.Info("LogStart", "* Software Version " + InstallationManager.GetLongInstallationName(InstallationManager.GetInstance().GetInstallationIDs()[0]));

            }
            catch
            {
            }
            Log.Info("LogStart", "*");
            Log.Info("LogStart", "***********************************************************");
        }

        private void SetSaveStripMenuItems()
        {
            // The same key combinations are also handled in SaveShortcuts through the form's
            // KeyPreview.
            this.saveToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            this.saveToolStripMenuItem.ShowShortcutKeys = true;
            this.saveToolStripMenuItem.Text = SolneDor.TextResources.Resource1.ConfigurationMenuButtonSave;

            this.saveAllToolStripMenuItem.ShowShortcutKeys = true;
            this.saveAllToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Shift | Keys.S;
            this.saveAllToolStripMenuItem.Text = SolneDor.TextResources.Resource1.Menu_SaveAll;
        }

        private Image GetImageFromStream(string name)
        {
            try
            {
                // Images are read from the manifest resources of the assembly that defines
                // ImageIdentifier. GetManifestResourceStream returns null for an unknown name, and
                // the null is turned into an exception so that one catch handles both that case
                // and image decoding errors.
                return Image.FromStream(Assembly.GetAssembly(typeof(ImageIdentifier)).GetManifestResourceStream(name) ?? throw new System.InvalidOperationException());
            }
            catch (Exception e)
            {
                Log.Warn("GetImageFromStream", e.Message);
                return null;
            }
        }

        #region EntMgr-Connection

        /// <summary>
        /// Logs in to the installation on this host with the given credentials and port. It returns
        /// the Init result, or Unknown if Init returned nothing. InstallationGuid is set only when
        /// the result is OK.
        /// </summary>
        public static SolneDor.Base.Error InitEntityMgrProxy(string user, string pass, string pass2, int port)
        {
            SolneDor.Base.Error result = SolneDor.Base.Error.Unknown;

            ClientLoginInfo loginInfo = new ClientLoginInfo();
            loginInfo.User = user;
            loginInfo.Password = pass;
            loginInfo.Password2 = pass2;
            loginInfo.Port = port;
            loginInfo.Host = "localhost";
            // These lambdas read loginInfo.InstallationID when the login calls them, not when they
            // are created, so they see whatever ID the installation manager has put there by that
            // time.
            loginInfo.ChangePassword = () => { return ChangePassword(loginInfo.InstallationID); };
            loginInfo.SetBackupPassword = () => { return SetBackupPassword(loginInfo.InstallationID); };
            loginInfo.HandleBackupFolderUnusable = HandleBackupFolderUnusable;

            var init = InstallationManager.GetInstance().Init(loginInfo, false);

            if (init != null && init.Result == SolneDor.Base.Error.OK)
            {
                InstallationGuid = init.ReturnValue;
            }

            if (init != null)
            {
                result = init.Result;
            }

            return result;
        }

        /// <summary>
        /// Login callback. It only shows a warning dialog and ignores the event it receives.
        /// </summary>
        private static void HandleBackupFolderUnusable(HeavyweightEvent heavyweightEvent)
        {
            WarningDialog dlg = new WarningDialog(SolneDor.TextResources.Resource1.Error_50332, SolneDor.TextResources.Resource1.Error_50330);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Setzt das Backup-Password
        /// </summary>
        /// <param name="installationID">ID der Installation</param>
        private static bool SetBackupPassword(Guid installationID)
        {
            SetBackupPasswordDialog dlg = new SetBackupPasswordDialog();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                IEntityAgent entAgent = InstallationManager.GetInstance().GetInstallation(installationID).EntityAgent;
                MethodResult<List<Backup>> backup = entAgent.GetHeavyweightEntitiesByType<Backup>(EntityType.Backup);

                if (backup.Result != SolneDor.Base.Error.OK)
                {
                    return false;
                }

                // Only the first Backup entity gets the password. An empty list counts as failure.
                Backup bak = backup.ReturnValue.FirstOrDefault();

                if (bak == null)
                {
                    return false;
                }

                bak.BackupPassword = dlg.Password;
                return entAgent.SetEntity(bak, VmsTimeout.Default).Code == ErrorCode.OK;
            }

            return false;
        }

        /// <summary>
        /// Zeigt einen Dialog an, der eine Passwortänderung ermöglicht.
        /// </summary>
        /// <param name="installationID">Installations-ID, für den der Dialog angezeigt wird.</param>
        private static bool ChangePassword(Guid installationID)
        {
            var dlg = new ChangePasswordDialog();
            // The current user's ForceSecurePassword flag sets the initial state of the
            // secure-password option.
            var user = InstallationManager.GetInstance().GetInstallation(installationID).AuthAgent.GetUser(InstallationManager.GetInstance().GetInstallation(installationID).AuthAgent.CurrentUserID);

            dlg.NeedSecurePass = user.ForceSecurePassword;

            // The secure-password option can only be switched for the user whose ID is 1001.
            dlg.EnableSecurePass = InstallationManager.GetInstance().GetInstallation(installationID).AuthAgent.CurrentUserID == 1001;

            while (true)
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    break;
                }

                string msg;

                if (!dlg.CheckInput(out msg))
                {
                    MessageBox.Show(msg, SolneDor.TextResources.Resource1.Common_Caption_Error, MessageBoxButtons.OK);
                    continue;
                }

                // The previous wait-cursor state is saved and put back afterwards, so that a
                // caller that had already set it keeps it.
                bool waitCursor = DelegateUtils.WaitCursor;
                DelegateUtils.WaitCursor = true;
                var result = ChangePassword(installationID, dlg.NeedSecurePass, dlg.Pass, dlg.NeedSecondPass, dlg.Pass2);
                DelegateUtils.WaitCursor = waitCursor;

                if (result != SolneDor.Base.Error.OK)
                {
                    MessageBox.Show(SolneDor.TextResources.Resource1.PasswordChange_PasswordNotChanged, SolneDor.TextResources.Resource1.Common_Caption_Error, MessageBoxButtons.OK);
                    continue;
                }

                MessageBox.Show(SolneDor.TextResources.Resource1.PasswordChange_PasswordChanged, SolneDor.TextResources.Resource1.Common_Caption_Info, MessageBoxButtons.OK);
                dlg.Dispose();
                return true;
            }

            dlg.Dispose();
            return false;
        }

        /// <summary>
        /// Ändert ein Passwort eines Benutzers
        /// </summary>
        public static SolneDor.Base.Error ChangePassword(Guid installationID, bool useSecurePassword, string password, bool usePassword2, string password2)
        {
            InstallationFacade instFacade = InstallationManager.GetInstance().GetInstallation(installationID);
            string pass = password.Trim();
            // The second password is trimmed only when it is in use; otherwise null is passed on.
            // The first password is always trimmed, so it must not be null.
            string pass2 = usePassword2 ? password2.Trim() : null;

            var res = instFacade.EntityAgent.GetHeavyweightEntityByID<User>(instFacade.AuthAgent.CurrentUserID, null);

            if (res.Result == SolneDor.Base.Error.OK)
            {
                User user = res.ReturnValue;
                user.ForceSecurePassword = useSecurePassword;
                user.UpdateLastPassChange();
                SolneDor.Base.Error err = instFacade.EntityAgent.SetEntity(user);

                if (err != SolneDor.Base.Error.OK)
                {
                    return err;
                }
            }
            else
            {
                return res.Result;
            }
            // The plain passwords are handed to the auth agent together with the installation
            // salt. Its result is the overall result.
            return instFacade.AuthAgent.SetPasswordWithPlainPass(instFacade.AuthAgent.CurrentUserID, pass, pass2, instFacade.Salt, true, VmsTimeout.Default);
        }

        #endregion

        #region Page-Handling

        /// <summary>
        /// Erzeugt die Tabpages für die einzelnen Ressourcen.
        /// </summary>
        private void GenerateTreeViewNodesAndTabPages()
        {
            try
            {
                var generalNode = new TreeNode(SolneDor.TextResources.Resource1.General_Options)
                {
                    Name = "general"
                };
                treeView.Nodes.Add(generalNode);

                this._generalPageTab = new TabPage(SolneDor.TextResources.Resource1.General_Options)
                {
                    BackColor = Color.FromArgb(75, 78, 85),
                    ForeColor = Color.Silver,
                    Name = "general",
                    Tag = "general"
                };

                this._generalPage = new GeneralSetupPage
                {
                    Dock = DockStyle.Fill,
                    Visible = true
                };

                // The general page is filled from the entity manager configuration when one
                // exists. Otherwise AddMdsServicePage fills it from the MDS configuration.
                this._generalPage.SetIPAddresses(Conf.IpAddresses);
                this._generalPage.AccessibleName = @"GeneralConfigPage";
                this._generalPage.Parent = this._generalPageTab;

                if (!Conf.EntMgrNotAvailable)
                {
                    // An empty stored server address is shown as the localized "Automatic" text.
                    // GetServerAddressToSave turns that text back into an empty string when
                    // saving.
                    if (string.IsNullOrEmpty(Conf.EntManager.Conf.ServerAddress))
                    {
                        this._generalPage.IPHostnameTextBox.Text = SolneDor.TextResources.Resource1.Automatic;
                    }
                    else
                    {
                        this._generalPage.IPHostnameTextBox.Text = Conf.EntManager.Conf.ServerAddress;
                    }

                    // The hostname field always shows "localhost" here; only the port comes from
                    // the configuration.
                    this._generalPage.SetHostnameAndPort("localhost", Conf.EntManager.Conf.Serverport);
                }

                // These helpers add a node and page only when their service is available.
                // AddMdsServicePage writes into _generalPage, so it has to run after the general
                // page has been built.
                this.AddDatabasePages();

                this.AddMdsServicePage();

                this.AddOpcPage();

                if (Conf.IsCss)
                {
                    var cssNode = new TreeNode(SolneDor.TextResources.Resource1.AdminTool_CSM)
                    {
                        Name = "css"
                    };
                    treeView.Nodes.Add(cssNode);

                    this._cssTabPage = new TabPage(SolneDor.TextResources.Resource1.AdminTool_CSM)
                    {
                        Name = "css",
                        Tag = "css"
                    };

                    this._cssPage = new MainCoreCommunicationPage
                    {
                        Dock = DockStyle.Fill,
                        Visible = true,
                        Parent = this._cssTabPage
                    };

                    this._cssPage.SetHostnameAndPort(Conf.EntManager.Conf.CoreServiceHost, Conf.EntManager.Conf.CoreServicePort);

                    this._cssPage.MainCoreCommunicationPageChangedHandler += CssPageOnMainCoreCommunicationPageChangedHandler;

                    // With the css page present, the entity manager group is hidden, and the
                    // server communication group takes its place on the page.
                    this._generalPage.entityManagerGroupBox.Visible = false;
                    this._generalPage.serverCommunicationsgroupBox.Location = this._generalPage.entityManagerGroupBox.Location;
                }

                // _generalPage was assigned above, so this test holds here. Subscribing after all
                // pages are set up keeps the texts filled in during construction from marking the
                // page dirty through this handler.
                if (this._generalPage != null)
                {
                    this._generalPage.GeneralSetupPageChangedHandler += this.Page_OnGeneralSetupPageChangedHandler;
                }

                // The security node, tab and page are always created, whichever services are
                // present.
                this.CreateSecurityTreeViewNode();
                this.CreateSecurityTabPage();
                this.CreateSecurityPage();
            }
            catch (Exception ex)
            {
                Log.Error("GenerateTreeViewNodesAndTabPages", $"Error: {ex}");
            }
        }

        private void AddDatabasePages()
        {
            if (!Conf.DbAvailable)
            {
                return;
            }

            var node = new TreeNode(SolneDor.TextResources.Resource1.MaxDB);
            node.Name = "db";
            treeView.Nodes.Add(node);

            this._maxDbPageTab = new TabPage(SolneDor.TextResources.Resource1.MaxDB)
            {
                Name = "db",
                Tag = "db"
            };

            this._maxDbPage = new MaxDbSetupPage
            {
                Dock = DockStyle.Fill,
                Visible = true,
                Parent = this._maxDbPageTab,
                AccessibleName = @"MaxDBConfigPage"
            };

            // Backup and reload need a running entity manager, so both buttons are disabled when
            // it is missing or stopped.
            if (Conf.EntMgrNotAvailable || !Conf.EntMgrRunning)
            {
                this._maxDbPage.backupDBButton.Enabled = false;
                this._maxDbPage.reloadButton.Enabled = false;
            }

            // When a core service host is configured, backup and restore are both disabled and the
            // css warning label is shown.
            if (!Conf.EntMgrNotAvailable && !string.IsNullOrWhiteSpace(Conf.EntManager.Conf.CoreServiceHost))
            {
                this._maxDbPage.backupDBButton.Enabled = false;
                this._maxDbPage.restoreButton.Enabled = false;
                this._maxDbPage.labelCSSWarning.Visible = true;
            }

            this._maxDbPage.MaxDbSetupPageChangedHandler += MaxDBPage_OnMaxDbSetupPageChangedHandler;
        }

        private void AddMdsServicePage()
        {
            if (!Conf.MdsMgrAvailable)
            {
                return;
            }

            var node = new TreeNode(SolneDor.TextResources.Resource1.MDB_Service);
            node.Name = "mds";
            treeView.Nodes.Add(node);

            this._mdsTabPage = new TabPage(SolneDor.TextResources.Resource1.MDB_Service)
            {
                Name = "mds",
                Tag = "mds"
            };
            this._mdsPage = new MultimediaDatabasePage
            {
                Dock = DockStyle.Fill,
                Visible = true
            };
            this._mdsPage.SetZones(Conf.MdsManager.Zones);
            this._mdsPage.Parent = this._mdsTabPage;
            this._mdsPage.AccessibleName = @"MdsConfigPage";

            // Stored NAS credentials pre-check the credentials box and fill user and password.
            // SaveMdsPage relies on this state to decide whether to store or delete the
            // credentials file.
            if (!Conf.UserCredentialNotAvailable)
            {
                this._mdsPage.userPasswordCheckBox.Checked = true;
                this._mdsPage.userTextBox.Text = Conf.Credentials.User;
                this._mdsPage.passwordTextBox.Text = Conf.Credentials.NASPassPlain;
            }

            this._mdsPage.MultimediaDatabasePageChangedHandler += Page_OnMultimediaDatabasePageChangedHandler;

            // With no entity manager configuration present, the general page shows the address and
            // connection settings kept in the MDS configuration.
            if (Conf.EntMgrNotAvailable)
            {
                if (string.IsNullOrEmpty(Conf.MdsManager.ServerAddress))
                {
                    this._generalPage.IPHostnameTextBox.Text = SolneDor.TextResources.Resource1.Automatic;
                }
                else
                {
                    this._generalPage.IPHostnameTextBox.Text = Conf.MdsManager.ServerAddress;
                }

                this._generalPage.SetHostnameAndPort(Conf.MdsManager.EntMgrHost, Conf.MdsManager.EntMgrPort);
            }
        }

        private void AddOpcPage()
        {
            if (!Conf.OpcMgrAvailable)
            {
                return;
            }

            var node = new TreeNode(SolneDor.TextResources.Resource1.OPC_Service);
            node.Name = "opc";
            treeView.Nodes.Add(node);

            this._opcTabPage = new TabPage(SolneDor.TextResources.Resource1.OPC_Service)
            {
                Name = "opc",
                Tag = "opc"
            };

            this._opcPage = new OPCPage
            {
                Dock = DockStyle.Fill,
                Visible = true,
                Parent = this._opcTabPage,
                opcPortTextBox =
                {
                    Text = Conf.OpcManager.OPCPort.ToString()
                }
            };

            this._opcPage.OPCServiceSetupPageChangedHandler += OpcPage_OnOPCServiceSetupPageChangedHandler;
        }

        private void CreateSecurityTreeViewNode()
        {
            var node = new TreeNode(SolneDor.TextResources.Resource1.AdminTool_Security)
            {
                Name = "security"
            };
            this.treeView.Nodes.Add(node);
        }

        private void CreateSecurityTabPage()
        {
            this._securityTabPage = new TabPage(SolneDor.TextResources.Resource1.AdminTool_Security)
            {
                BackColor = Color.FromArgb(75, 78, 85),
                ForeColor = Color.Silver,
                Name = "security",
                Tag = "security"
            };
        }

        private void CreateSecurityPage()
        {
            // A real file system is passed to the page. The certificate group is shown only when
            // the core is installed.
            this._securityPage = new SecurityPage(new System.IO.Abstractions.FileSystem())
            {
                Dock = DockStyle.Fill,
                Visible = true,
                AccessibleName = @"SecurityPage",
                NetworkPasswordTextBox =
                {
                    Text = Conf.NetworkPasswordProvider.NetworkPassword.Password
                },
                Parent = this._securityTabPage,
                CustomerSpecificCertificateGroupBox =
                {
                    Visible = Configuration.Configuration.IsCoreInstalled
                }
            };

            this._securityPage.SecurityPageChangedHandler += Page_OnSecurityPageChangedHandler;
        }

        #endregion

        #region Page Events

        /// <summary>
        /// Each page-changed handler finds the open tab whose title contains the page's localized
        /// name and appends "*" once. If that tab is not open, no title changes, but the window is
        /// still flagged as changed and Save is enabled.
        /// </summary>
        private void OpcPage_OnOPCServiceSetupPageChangedHandler()
        {
            foreach (TabPage tabpage in this.tabControl1.TabPages)
            {
                if (tabpage.Text.Contains(SolneDor.TextResources.Resource1.OPC_Service) && !tabpage.Text.Contains("*"))
                {
                    tabpage.Text = tabpage.Text + "*";
                    break;
                }
            }

            this._configurationChanged = true;
            this.saveToolStripMenuItem.Enabled = true;
        }

        private void CssPageOnMainCoreCommunicationPageChangedHandler()
        {
            foreach (TabPage tabpage in this.tabControl1.TabPages)
            {
                if (tabpage.Text.Contains(SolneDor.TextResources.Resource1.AdminTool_CSM) && !tabpage.Text.Contains("*"))
                {
                    tabpage.Text = tabpage.Text + "*";
                    break;
                }
            }

            this._configurationChanged = true;
            this.saveToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Unlike the other handlers, this one marks no tab with "*". Because the save paths act
        /// only on starred tabs, the db page is never dispatched by a save.
        /// </summary>
        private void MaxDBPage_OnMaxDbSetupPageChangedHandler()
        {
            this._configurationChanged = true;
            this.saveToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// The credentials flag passed in is not used; any change marks the MDS tab.
        /// </summary>
        private void Page_OnMultimediaDatabasePageChangedHandler(bool userCredentials)
        {
            foreach (TabPage tabpage in this.tabControl1.TabPages)
            {
                if (tabpage.Text.Contains(SolneDor.TextResources.Resource1.MDB_Service) && !tabpage.Text.Contains("*"))
                {
                    tabpage.Text = tabpage.Text + "*";
                    break;
                }
            }

            this._configurationChanged = true;
            this.saveToolStripMenuItem.Enabled = true;
        }

        private void Page_OnGeneralSetupPageChangedHandler()
        {
            foreach (TabPage tabpage in this.tabControl1.TabPages)
            {
                if (tabpage.Text.Contains(SolneDor.TextResources.Resource1.General_Options) && !tabpage.Text.Contains("*"))
                {
                    tabpage.Text = tabpage.Text + "*";
                    break;
                }
            }

            this._configurationChanged = true;
            this.saveToolStripMenuItem.Enabled = true;
        }

        private void Page_OnSecurityPageChangedHandler()
        {
            foreach (TabPage tabpage in this.tabControl1.TabPages)
            {
                if (tabpage.Text.Contains(SolneDor.TextResources.Resource1.AdminTool_Security) && !tabpage.Text.Contains("*"))
                {
                    tabpage.Text += "*";
                    break;
                }
            }

            this._configurationChanged = true;
            this.saveToolStripMenuItem.Enabled = true;
        }

        #endregion Page Events

        /// <summary>
        /// Eventhandler,der die Software schließt.
        /// </summary>
        private void BeendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Eventhandler,der bei Schließen der Software ausgelöst wird.
        /// Informiert den Anwender ggfls über Änderungen.
        /// 
        /// Clean-up routine, disconnect from server
        /// </summary>
        private void SolneDorAdministration_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this._configurationChanged)
            {
                MessageBox.Show(
                    SolneDor.TextResources.Resource1.Changes_Need_Restart,
                    SolneDor.TextResources.Resource1.Common_Caption_Info,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }

            // An installation is disconnected and disposed only if InitEntityMgrProxy succeeded
            // and set InstallationGuid.
            if (InstallationGuid != Guid.Empty)
            {
                InstallationManager.GetInstance().GetInstallation(InstallationGuid).DisconnectExistingProxy();
                InstallationManager.GetInstance().GetInstallation(InstallationGuid).Dispose();
            }
        }

        private void LanguageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var languageDialog = new LanguageDialog();
            languageDialog.Culture = VmsAdministrationConf.Conf.Culture;
            languageDialog.StartPosition = FormStartPosition.CenterParent;
            if (languageDialog.ShowDialog(this) == DialogResult.OK)
            {
                // The setting is only stored when the chosen culture differs from the stored one,
                // and it takes effect at the next start. A null culture from the dialog stands for
                // the Windows default.
                if (!LocalizationHelper.CulturesEqual(languageDialog.Culture, VmsAdministrationConf.Conf.Culture))
                {
                    if (languageDialog.Culture != null)
                    {
                        Log.Info("LanguageToolStripMenuItem_Click", " Language was changed to " + languageDialog.Culture.EnglishName);
                    }
                    else
                    {
                        Log.Info("LanguageToolStripMenuItem_Click", " Language was changed to Windows default.");
                    }

                    MessageBox.Show(SolneDor.TextResources.Resource1.Need_Restart_Description, SolneDor.TextResources.Resource1.Need_Restart_Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    VmsAdministrationConf.Conf.Culture = languageDialog.Culture;
                    VmsAdministrationConf.Conf.Store();
                }
            }

            languageDialog.Dispose();
        }
        /// <summary>
        /// Eventhandler,der den About-Dialog aufruft.
        /// </summary>
        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowAbout();
        }

        /// <summary>
        /// Diese Methode zeigt den About-Dialog.
        /// </summary>
        private void ShowAbout()
        {
            var aboutDialog = new AboutDialog();
            aboutDialog.StartPosition = FormStartPosition.CenterParent;
            aboutDialog.ShowDialog();
            aboutDialog.Dispose();
        }

        /// <summary>
        /// Eventhandler, der bei der Auswahl einer Ressource im Baum angibt, welches Tab im TabControl sichtbar gemacht werden soll.
        /// </summary>
        private void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The first tree click after startup makes the tab control visible and hides the
            // picture box.
            if (!this.tabControl1.Visible)
            {
                this.tabControl1.Visible = true;
                this.pictureBox1.Visible = false;
            }

            // Node names are the shared keys. A node's page is created at the same time as the
            // node, so the tab passed here exists.
            switch (e.Node.Name)
            {
                case ("general"):
                    {
                        this.SelectOrAddTab(SolneDor.TextResources.Resource1.General_Options, this._generalPageTab);
                        break;
                    }
                case ("mds"):
                    {
                        this.SelectOrAddTab(SolneDor.TextResources.Resource1.MDB_Service, this._mdsTabPage);
                        break;
                    }
                case ("opc"):
                    {
                        this.SelectOrAddTab(SolneDor.TextResources.Resource1.OPC_Service, this._opcTabPage);
                        break;
                    }
                case ("db"):
                    {
                        this.SelectOrAddTab(SolneDor.TextResources.Resource1.MaxDB, this._maxDbPageTab);
                        break;
                    }
                case ("css"):
                    {
                        this.SelectOrAddTab(SolneDor.TextResources.Resource1.AdminTool_CSM, this._cssTabPage);
                        break;
                    }
                case ("security"):
                    {
                        this.SelectOrAddTab(SolneDor.TextResources.Resource1.AdminTool_Security, this._securityTabPage);
                        break;
                    }
            }
        }

        /// <summary>
        /// Prüft, ob für die Ressource bereits ein Tab vorhanden ist. 
        /// Ist dies nicht der Fall, wird das entsprechende Tab hinzugefügt, in der Darstellung vorgezogen, angezeigt und der Ressource im Baum ausgewählt.
        /// </summary>
        private void SelectOrAddTab(string tabPageName, TabPage tabPage)
        {
            bool tabPageAlreadyAdded = false;
            foreach (TabPage tabpage in this.tabControl1.TabPages)
            {
                if (tabpage.Text.Contains(tabPageName))
                {
                    tabPageAlreadyAdded = true;
                    this.tabControl1.SelectedTab = tabpage;
                    break;
                }
            }

            if (!tabPageAlreadyAdded)
            {
                this.tabControl1.TabPages.Add(tabPage);
                this.tabControl1.SelectedTab = tabPage;
            }
        }

        /// <summary>
        /// Bestimmt die im Baum zu selektierende Ressource, wenn der Anwender im TabControl das Tab ändert.
        /// </summary>
        private void TabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage != null)
            {
                if (e.TabPage.Name.Equals("general"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["general"];
                }

                if (e.TabPage.Name.Equals("mds"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["mds"];
                }

                if (e.TabPage.Name.Equals("opc"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["opc"];
                }

                if (e.TabPage.Name.Equals("db"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["db"];
                }

                if (e.TabPage.Name.Equals("css"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["css"];
                }

                if (e.TabPage.Name.Equals("security"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["security"];
                }
            }
        }

        /// <summary>
        /// Removes the tab under the context menu; a click on its tree node adds it again.
        /// </summary>
        private void SchließenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // _contextTabIndex was set by ContextMenuStrip1_Opening for this same menu opening, so
            // the tab under the mouse is removed. The page keeps its state and any "*", and
            // SelectOrAddTab can add it back later.
            this.tabControl1.TabPages.RemoveAt(this._contextTabIndex);
        }

        /// <summary>
        /// Index of the tab header under the mouse when the context menu last opened. Only
        /// ContextMenuStrip1_Opening writes it.
        /// </summary>
        private int _contextTabIndex;

        private void ContextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Control.MousePosition is in screen coordinates and is mapped into the tab control's
            // client space for the hit test against each header rectangle. For example, with
            // headers spanning x 0–79 and 80–159, a right-click at client x 100 selects index 1.
            Point point = Control.MousePosition;

            bool showContext = false;

            if (this.tabControl1.TabPages.Count > 0)
            {
                for (int i = 0; i < this.tabControl1.TabCount; i++)
                {
                    if (tabControl1.GetTabRect(i).Contains(this.tabControl1.PointToClient(point)))
                    {
                        showContext = true;
                        this._contextTabIndex = i;
                        break;
                    }
                }
            }

            // A right-click anywhere except a tab header cancels the menu, so the close entry only
            // acts on a tab that was hit.
            if (showContext == false)
            {
                e.Cancel = true;
                return;
            }

            if (this.tabControl1.TabPages.Count == 0)
            {
                this.contextMenuStrip1.Hide();
                this.contextMenuStrip1.Enabled = false;
            }
            else
            {
                // The menu is already opening here; showing it again from its own Opening handler
                // raises Opening again without end under Mono.
                this.contextMenuStrip1.Enabled = true;
            }
        }

        /// <summary>
        /// Saves only the selected tab, and only if its title has "*". Tabs are dispatched by Tag.
        /// It returns false only when the MDS page rejects the credentials; in every other case the
        /// result is true, and a tab with nothing to save also counts as a success.
        /// </summary>
        private bool SaveChanges()
        {
            // Keeps the tab close menu enabled only while at least one tab is open.
            this.contextMenuStrip1.Enabled = this.tabControl1.TabPages.Count > 0;

            if (this.tabControl1.TabPages.Count <= 0 || !this.tabControl1.SelectedTab.Text.Contains("*"))
            {
                return true;
            }

            bool result = true;
            switch (this.tabControl1.SelectedTab.Tag as string)
            {
                case "general":
                    {
                        this.SaveGeneralPage();
                        break;
                    }
                case "css":
                    {
                        this.SaveCssPage();
                        break;
                    }
                case "mds":
                    {
                        result = this.SaveMdsPage();
                        break;
                    }
                case "opc":
                    {
                        this.SaveOpcPage();
                        break;
                    }
                case "db":
                // No "core" tab is created in this class. For "db" and "core" saving only clears
                // the star, because nothing on those pages is written here.
                case "core":
                    {
                        this.tabControl1.SelectedTab.Text = this.tabControl1.SelectedTab.Text.Replace("*", "");
                        break;
                    }
                case "security":
                    {
                        this.SaveSecurityPage();
                        break;
                    }
            }
            return result;
        }

        private void SaveOpcPage()
        {
            // The port text must parse as an int; otherwise Convert.ToInt32 throws before anything
            // is written, and the tab keeps its star.
            Conf.OpcManager.OPCPort = Convert.ToInt32(this._opcPage.opcPortTextBox.Text);

            if (Conf.OpcMgrAvailable)
            {
                Conf.OpcManager.WriteOPCConfiguration();
            }

            this.tabControl1.SelectedTab.Text = this.tabControl1.SelectedTab.Text.Replace("*", "");
        }

        private void SaveCssPage()
        {
            // Without an entity manager configuration, the css values are dropped and only the
            // star is cleared.
            if (!Conf.EntMgrNotAvailable)
            {
                Conf.EntManager.Conf.CoreServiceHost = this._cssPage.hostnameTextBox.Text;
                Conf.EntManager.Conf.CoreServicePort = Convert.ToInt32(this._cssPage.portTextBox.Text);
                Conf.EntManager.WriteEntConfiguration();
            }

            this.tabControl1.SelectedTab.Text = this.tabControl1.SelectedTab.Text.Replace("*", "");
        }

        private bool SaveMdsPage()
        {
            // If the general tab is still dirty, its host, port and address are left for
            // SaveGeneralPage to write. Otherwise the current general page values are copied into
            // the MDS configuration here, so the MDS file is written with them.
            if (!this._generalPageTab.Text.Contains("*"))
            {
                Conf.MdsManager.EntMgrPort = Convert.ToInt32(this._generalPage.portTextBox.Text);
                Conf.MdsManager.EntMgrHost = this._generalPage.hostnameTextBox.Text;
                Conf.MdsManager.ServerAddress = this.GetServerAddressToSave();
            }

            Conf.CredentialsChecked = this._mdsPage.userPasswordCheckBox.Checked;

            // A checked credentials box replaces the credentials with the entered user and
            // password, and also marks them as available so that the validation block below runs.
            if (Conf.CredentialsChecked)
            {
                Conf.UserCredentialNotAvailable = false;
                Conf.Credentials = new UserCredentials
                {
                    User = this._mdsPage.userTextBox.Text,
                    NASPassPlain = this._mdsPage.passwordTextBox.Text
                };
            }

            var nasHandling = new NasHandling(Conf);
            // Runs when credentials exist, either stored earlier or entered just now. Checked
            // means validate and store them; invalid ones show an error and return false, which
            // leaves the star and stops Save all. Unchecked means the stored file is deleted. In
            // both cases the service is reconfigured.
            if (!Conf.UserCredentialNotAvailable)
            {
                if (Conf.CredentialsChecked)
                {
                    if (!NasHandling.ValidateUsernameAndPassword(Conf.Credentials.User, Conf.Credentials.NASPassPlain))
                    {
                        MessageBox.Show(SolneDor.TextResources.Resource1.User_Not_Exists, SolneDor.TextResources.Resource1.Common_Caption_Error, MessageBoxButtons.OK);
                        return false;
                    }

                    Conf.Credentials.Store();
                }
                else
                {
                    DeleteNasCredentialsFile();
                }
                nasHandling.ReConfigureService();
            }

            // The zone list is cleared and rebuilt from copies of the page's zones, so zones
            // removed on the page are also removed from the configuration.
            Conf.MdsManager.Zones.Clear();

            foreach (Configuration.Zone zone in this._mdsPage.Zones)
            {
                var zoneToAdd = new Configuration.Zone
                {
                    MaxSize = zone.MaxSize,
                    Path = zone.Path,
                    Type = zone.Type
                };
                Conf.MdsManager.Zones.Add(zoneToAdd);
            }

            if (Conf.MdsMgrAvailable)
            {
                Conf.MdsManager.WriteMdsConfiguration();
            }

            this.tabControl1.SelectedTab.Text = this.tabControl1.SelectedTab.Text.Replace("*", "");
            return true;
        }

        private void SaveSecurityPage()
        {
            Conf.NetworkPasswordProvider.NetworkPassword.Password = this._securityPage.NetworkPasswordTextBox.Text;
            Conf.NetworkPasswordProvider.Store();

            this.tabControl1.SelectedTab.Text = this.tabControl1.SelectedTab.Text.Replace("*", "");
        }

        /// <summary>
        /// Deletes conf\NASUserCredentials.xml below the installation directory. FileInfo.Delete
        /// does nothing when the file is missing, and any other error is ignored.
        /// </summary>
        private static void DeleteNasCredentialsFile()
        {
            var fileInfo = new FileInfo(Path.Combine(Conf.InstallationDirectory, @"conf\NASUserCredentials.xml"));
            try
            {
                fileInfo.Delete();
            }
            catch (Exception)
            {
                // Ignored
            }
        }

        /// <summary>
        /// Returns an empty string if the Server Address is "Automatic"
        /// </summary>
        private string GetServerAddressToSave()
        {
            // The localized "Automatic" text is the placeholder shown when no server address is
            // stored. It is saved back as an empty string, and any other text is saved as entered.
            return this._generalPage.IPHostnameTextBox.Text.Equals(SolneDor.TextResources.Resource1.Automatic) ? string.Empty : this._generalPage.IPHostnameTextBox.Text;
        }

        /// <summary>
        /// Sichert die Werte aus der GeneralPage.
        /// </summary>
        private void SaveGeneralPage()
        {
            if (!Conf.EntMgrNotAvailable)
            {
                Conf.EntManager.Conf.Serverport = Convert.ToInt32(this._generalPage.portTextBox.Text);
                Conf.EntManager.Conf.ServerAddress = this.GetServerAddressToSave();
                Conf.EntManager.WriteEntConfiguration();
            }

            if (Conf.MdsMgrAvailable)
            {
                Conf.MdsManager.EntMgrPort = Convert.ToInt32(this._generalPage.portTextBox.Text);
                Conf.MdsManager.EntMgrHost = this._generalPage.hostnameTextBox.Text;
                Conf.MdsManager.ServerAddress = this.GetServerAddressToSave();
                Conf.MdsManager.WriteMdsConfiguration();
            }
            if (Conf.OpcMgrAvailable)
            {
                Conf.OpcManager.CoreServicePort = Convert.ToInt32(this._generalPage.portTextBox.Text);
                Conf.OpcManager.CoreServiceHost = this._generalPage.hostnameTextBox.Text;
                Conf.OpcManager.ServerAddress = this.GetServerAddressToSave();
                Conf.OpcManager.WriteOPCConfiguration();
            }
            if (Conf.DmMgrAvailable)
            {
                Conf.CmManager.EntMgrPort = Convert.ToInt32(this._generalPage.portTextBox.Text);
                Conf.CmManager.EntMgrHost = this._generalPage.hostnameTextBox.Text;
                Conf.CmManager.ServerAddress = this.GetServerAddressToSave();
                Conf.CmManager.WriteCmConfiguration();
            }

            this.tabControl1.SelectedTab.Text = this.tabControl1.SelectedTab.Text.Replace("*", "");
        }

        /// <summary>
        /// Bestimmt die im Baum zu selektierende Ressource, wenn der Anwender im TabControl das Tab ändert.
        /// </summary>
        private void TabControl1_SelectionChanged(object sender, EventArgs e)
        {
            if (this.tabControl1.SelectedTab != null)
            {
                if (this.tabControl1.SelectedTab.Name.Equals("general"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["general"];
                }

                if (this.tabControl1.SelectedTab.Name.Equals("core"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["core"];
                }

                if (this.tabControl1.SelectedTab.Name.Equals("mds"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["mds"];
                }

                if (this.tabControl1.SelectedTab.Name.Equals("opc"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["opc"];
                }

                if (this.tabControl1.SelectedTab.Name.Equals("db"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["db"];
                }

                if (this.tabControl1.SelectedTab.Name.Equals("css"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["css"];
                }

                if (this.tabControl1.SelectedTab.Name.Equals("security"))
                {
                    this.treeView.SelectedNode = this.treeView.Nodes["security"];
                }
            }
        }

        /// <summary>
        /// Before closing, dirty tabs are detected by "*" in their titles. Cancel keeps the window
        /// open, No closes without saving, and Yes selects each dirty tab in turn so that
        /// SaveChanges acts on it. Any failed save cancels the close, but the loop still goes on to
        /// the remaining tabs.
        /// </summary>
        private void SolneDorAdministration_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool findTabPageToBeSaved = false;
            foreach (var tabpage in this.tabControl1.TabPages)
            {
                if (((TabPage)tabpage).Text.Contains("*"))
                {
                    findTabPageToBeSaved = true;
                    break;
                }
            }

            if (findTabPageToBeSaved)
            {
                DialogResult dialogResult = MessageBox.Show(SolneDor.TextResources.Resource1.Unsaved_Changes, SolneDor.TextResources.Resource1.Common_Caption_Question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // A Yes/No/Cancel box never returns Abort, so only Cancel or closing the box
                // (which gives Cancel) keeps the window open.
                if ((dialogResult == DialogResult.Abort) || (dialogResult == DialogResult.Cancel))
                {
                    e.Cancel = true;
                }
                else if (dialogResult == DialogResult.Yes)
                {
                    foreach (TabPage tabPage in this.tabControl1.TabPages)
                    {
                        if (tabPage.Text.Contains("*"))
                        {
                            this.tabControl1.SelectedTab = tabPage;
                            if (!this.SaveChanges())
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each dirty tab is selected and saved in tab order. At the first failure the method
        /// returns and leaves that tab selected so the user can correct it. If all saves succeed,
        /// the previously selected tab is selected again.
        /// </summary>
        private void SaveAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool findTabPageToBeSaved = false;
            foreach (var tabpage in this.tabControl1.TabPages)
            {
                if (((TabPage)tabpage).Text.Contains("*"))
                {
                    findTabPageToBeSaved = true;
                    break;
                }
            }

            var selectedTab = this.tabControl1.SelectedTab;

            if (findTabPageToBeSaved)
            {
                foreach (TabPage tabPage in this.tabControl1.TabPages)
                {
                    if (tabPage.Text.Contains("*"))
                    {
                        this.tabControl1.SelectedTab = tabPage;
                        if (!this.SaveChanges())
                        {
                            return;
                        }
                    }
                }
            }

            this.tabControl1.SelectedTab = selectedTab;
        }

        /// <summary>
        /// Saves the selected tab only when it is dirty. A failed save returns at once. Otherwise
        /// the same tab is selected again, which does not change the selection.
        /// </summary>
        private void SaveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var selectedTab = this.tabControl1.SelectedTab;
            if (selectedTab != null && selectedTab.Text.Contains("*"))
            {
                if (!this.SaveChanges())
                {
                    return;
                }
            }

            this.tabControl1.SelectedTab = selectedTab;
        }

        private void SolneDorAdministration_Shown(object sender, EventArgs e)
        {
            // This warning is shown each time the form raises Shown, before any interaction.
            MessageBox.Show(SolneDor.TextResources.Resource1.Startup_Warning, SolneDor.TextResources.Resource1.Common_Caption_Warn, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void PanelClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PanelMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Stores the negated click point inside panel2. MouseMove adds it to the screen position
        /// of the cursor, so the form moves by the same distance as the mouse.
        /// </summary>
        private void Panel2_MouseDown(object sender, MouseEventArgs e)
        {
            this._mousePosition = new Point(-e.X, -e.Y);
        }

        private void Panel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Worked example: a click at (30, 10) inside the panel stores (-30, -10). With the
            // cursor at screen (500, 300), the form's Location becomes (470, 290).
            Point mousePos = Control.MousePosition;
            mousePos.Offset(this._mousePosition.X, this._mousePosition.Y);
            Location = mousePos;
        }

        private void PanelMenu_Click(object sender, EventArgs e)
        {
            // The panel menu opens at the cursor, converted into panelMenu's client coordinates.
            this.ContextMenuStripConfigPanel.Show(this.panelMenu, this.panelMenu.PointToClient(Cursor.Position));
        }

        private void SolneDorAdministration_Load(object sender, EventArgs e)
        {
            // This runs in Load and not in the designer code, so the File menu and the About item
            // end up in the panel menu. Failures are swallowed, and the form then opens without
            // them.
            try
            {
                // Adding these items to the panel menu moves them out of their current menu, since
                // a ToolStripItem has a single owner. Mono keeps the old owner's entry, so the about
                // item is removed from the help menu first.
                this.ContextMenuStripConfigPanel.Items.Add(this.fileToolStripMenuItem);
                this.helpToolStripMenuItem.DropDownItems.Remove(this.aboutToolStripMenuItem);
                this.ContextMenuStripConfigPanel.Items.Add(this.aboutToolStripMenuItem);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The caption bar is removed together with ControlBox false. panel2 and its close,
        /// minimize and menu panels take over moving, closing and minimizing the window.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Turn off the WS_CAPTION window style to remove the caption bar
                CreateParams parms = base.CreateParams;
                parms.Style = parms.Style & ~0xC00000; // WS_CAPTION

                return parms;
            }
        }

        private void SaveShortcuts(object sender, KeyEventArgs e)
        {
            // Ctrl+Shift+S has to be tested first, because the Ctrl+S test below would also match
            // it. KeyPreview lets the form see these keys even while a child control has focus.
            if (e.Control && e.Shift && e.KeyCode == Keys.S)
            {
                SaveAllToolStripMenuItem_Click(sender, e);
            }
            else if (e.Control && e.KeyCode == Keys.S)
            {
                SaveToolStripMenuItem_Click(sender, e);
            }
        }
    }
}
