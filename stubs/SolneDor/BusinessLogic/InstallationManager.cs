// Stand-in for the client of the core server (installations, entity and auth agents). The core
// server itself is a plain stand-in in this file: its state lives in the installation's
// conf/core-standin.xml, read on every call and written back on every change. A backup is a zip
// with one entry, the backup medium: a zip of every DISKD* volume of the database folder, which the
// stand-in dbmcli's db_activate recover restores.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;
using SolneDor.Base;
using SolneDor.BusinessLogic.HeavyweightEntities;
using SolneDor.Dna.ServiceMgmt;

namespace SolneDor.BusinessLogic
{
    public enum EntityType
    {
        Backup,
        User
    }

    public class HeavyweightEvent
    {
    }

    public class ClientLoginInfo
    {
        public string User { get; set; }
        public string Password { get; set; }
        public string Password2 { get; set; }
        public int Port { get; set; }
        public string Host { get; set; }
        public Guid InstallationID { get; set; }
        public Func<bool> ChangePassword { get; set; }
        public Func<bool> SetBackupPassword { get; set; }
        public Action<HeavyweightEvent> HandleBackupFolderUnusable { get; set; }
    }

    public class InstallationManager
    {
        private static readonly InstallationManager Instance = new InstallationManager();
        private readonly Dictionary<Guid, InstallationFacade> _installations = new Dictionary<Guid, InstallationFacade>();

        public static InstallationManager GetInstance()
        {
            return Instance;
        }

        public static string GetLongInstallationName(Guid installationID)
        {
            return "Stand-in core server (" + installationID + ")";
        }

        /// <summary>
        /// Logs on to the stand-in core server: another port than the state's is not reachable, a
        /// wrong user or password is unauthorized. The second password is not checked.
        /// </summary>
        public MethodResult<Guid> Init(ClientLoginInfo loginInfo, bool reconnect)
        {
            XmlDocument state = CoreState.Load();
            if (loginInfo.Port != int.Parse(state.DocumentElement.GetAttribute("port")))
            {
                return new MethodResult<Guid>(Error.Unknown, Guid.Empty);
            }

            XmlElement user = null;
            foreach (XmlElement u in state.DocumentElement.GetElementsByTagName("user"))
            {
                if (u.GetAttribute("name") == loginInfo.User && u.GetAttribute("password") == loginInfo.Password)
                {
                    user = u;
                }
            }

            if (user == null)
            {
                return new MethodResult<Guid>(new Error((ErrorCode)(int)SvcError.SDDM_Authenticate_Unauthorized), Guid.Empty);
            }

            var id = Guid.NewGuid();
            this._installations[id] = new InstallationFacade(id, int.Parse(user.GetAttribute("id")));
            loginInfo.InstallationID = id;

            if (user.GetAttribute("mustChange") == "true" && !loginInfo.ChangePassword())
            {
                this._installations.Remove(id);
                return new MethodResult<Guid>(new Error((ErrorCode)(int)SvcError.User_Password_Shortterm_Expired), Guid.Empty);
            }

            if (CoreState.Load().DocumentElement.GetAttribute("backupPassword") == "")
            {
                loginInfo.SetBackupPassword();
            }

            if (!Directory.Exists(FileUtils.CombinePath(Environment.GetEnvironmentVariable("SolneDorDB"), "backup")))
            {
                loginInfo.HandleBackupFolderUnusable(new HeavyweightEvent());
            }

            return new MethodResult<Guid>(Error.OK, id);
        }

        /// <summary>
        /// Throws for an installation that is not registered.
        /// </summary>
        public InstallationFacade GetInstallation(Guid installationID)
        {
            return this._installations[installationID];
        }

        public List<Guid> GetInstallationIDs()
        {
            return new List<Guid>(this._installations.Keys);
        }

        internal void Remove(Guid installationID)
        {
            this._installations.Remove(installationID);
        }
    }

    public class InstallationFacade : IDisposable
    {
        private readonly Guid _id;

        internal InstallationFacade(Guid id, int userID)
        {
            this._id = id;
            this.AuthAgent = new AuthAgent(userID);
        }

        public IEntityAgent EntityAgent { get; } = new EntityAgent();

        public AuthAgent AuthAgent { get; }

        public string Salt { get; } = string.Empty;

        public void DisconnectExistingProxy()
        {
        }

        public void Dispose()
        {
            InstallationManager.GetInstance().Remove(this._id);
        }
    }

    public interface IEntityAgent
    {
        MethodResult<List<T>> GetHeavyweightEntitiesByType<T>(EntityType type);
        MethodResult<T> GetHeavyweightEntityByID<T>(int id, VmsTimeout timeout);
        Error SetEntity(object entity, VmsTimeout timeout = null);
        Error StartBackup(string folder, string fileName, bool wait, VmsTimeout timeout);
        MethodResult<int> GetDatabaseEstimation(VmsTimeout timeout);
    }

    public class EntityAgent : IEntityAgent
    {
        /// <summary>
        /// Only the Backup type has entities here: the one Backup.
        /// </summary>
        public MethodResult<List<T>> GetHeavyweightEntitiesByType<T>(EntityType type)
        {
            var list = new List<T>();
            if (type == EntityType.Backup)
            {
                list.Add((T)(object)new Backup { BackupPassword = CoreState.Load().DocumentElement.GetAttribute("backupPassword") });
            }

            return new MethodResult<List<T>>(Error.OK, list);
        }

        public MethodResult<T> GetHeavyweightEntityByID<T>(int id, VmsTimeout timeout)
        {
            User user = CoreState.GetUser(id);
            return user == null ? new MethodResult<T>(Error.Unknown, default(T)) : new MethodResult<T>(Error.OK, (T)(object)user);
        }

        /// <summary>
        /// Stores a User's ForceSecurePassword or the Backup's password.
        /// </summary>
        public Error SetEntity(object entity, VmsTimeout timeout = null)
        {
            XmlDocument state = CoreState.Load();
            if (entity is Backup backup)
            {
                state.DocumentElement.SetAttribute("backupPassword", backup.BackupPassword);
            }
            else
            {
                XmlElement element = CoreState.Find(state, ((User)entity).ID);
                if (element == null)
                {
                    return Error.Unknown;
                }

                element.SetAttribute("forceSecure", ((User)entity).ForceSecurePassword ? "true" : "false");
            }

            CoreState.Save(state);
            return Error.OK;
        }

        /// <summary>
        /// Writes folder/fileName, replacing an archive of that name, as a zip with one entry: the
        /// backup medium, itself a zip of the DISKD* volumes of the database folder (SolneDorDB).
        /// </summary>
        public Error StartBackup(string folder, string fileName, bool wait, VmsTimeout timeout)
        {
            try
            {
                Directory.CreateDirectory(folder);
                using (var zip = new ZipArchive(File.Create(FileUtils.CombinePath(folder, fileName)), ZipArchiveMode.Create))
                using (var medium = new ZipArchive(zip.CreateEntry(Path.GetFileNameWithoutExtension(fileName)).Open(), ZipArchiveMode.Create))
                {
                    foreach (string file in Directory.GetFiles(Environment.GetEnvironmentVariable("SolneDorDB"), "DISKD*"))
                    {
                        medium.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }

                return Error.OK;
            }
            catch (Exception)
            {
                return Error.Unknown;
            }
        }

        public MethodResult<int> GetDatabaseEstimation(VmsTimeout timeout)
        {
            return new MethodResult<int>(Error.OK, int.Parse(CoreState.Load().DocumentElement.GetAttribute("estimatedDays")));
        }
    }

    public class AuthAgent
    {
        internal AuthAgent(int userID)
        {
            this.CurrentUserID = userID;
        }

        public int CurrentUserID { get; }

        public User GetUser(int id)
        {
            return CoreState.GetUser(id);
        }

        /// <summary>
        /// Stores the new password and the second one (none when null) and clears the must-change
        /// flag. The salt is not kept by the stand-in.
        /// </summary>
        public Error SetPasswordWithPlainPass(int id, string password, string password2, string salt, bool plain, VmsTimeout timeout)
        {
            XmlDocument state = CoreState.Load();
            XmlElement element = CoreState.Find(state, id);
            if (element == null)
            {
                return Error.Unknown;
            }

            element.SetAttribute("password", password);
            if (password2 == null)
            {
                element.RemoveAttribute("password2");
            }
            else
            {
                element.SetAttribute("password2", password2);
            }

            element.SetAttribute("mustChange", "false");
            CoreState.Save(state);
            return Error.OK;
        }
    }

    /// <summary>
    /// The stand-in core server's state file: a root element with port, backupPassword and
    /// estimatedDays, and a user element per user (id, name, password, password2 when one is set,
    /// forceSecure, mustChange; a flag is set only when it reads "true").
    /// </summary>
    internal static class CoreState
    {
        private static string FilePath => FileUtils.CombinePath(EnvironmentUtils.GetConfigurationDirectory(), "core-standin.xml");

        internal static XmlDocument Load()
        {
            var state = new XmlDocument();
            state.Load(FilePath);
            return state;
        }

        internal static void Save(XmlDocument state)
        {
            state.Save(FilePath);
        }

        internal static XmlElement Find(XmlDocument state, int id)
        {
            return (XmlElement)state.DocumentElement.SelectSingleNode("user[@id='" + id + "']");
        }

        internal static User GetUser(int id)
        {
            XmlElement element = Find(Load(), id);
            return element == null ? null : new User { ID = id, ForceSecurePassword = element.GetAttribute("forceSecure") == "true" };
        }
    }
}
