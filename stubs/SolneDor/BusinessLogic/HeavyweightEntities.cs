// Stand-in for the core server's entity classes (users and the backup settings) as the
// administration tool uses them.
namespace SolneDor.BusinessLogic.HeavyweightEntities
{
    public class User
    {
        internal int ID { get; set; }

        public bool ForceSecurePassword { get; set; }

        /// <summary>
        /// The stand-in keeps no password dates.
        /// </summary>
        public void UpdateLastPassChange()
        {
        }
    }

    public class Backup
    {
        public string BackupPassword { get; set; }
    }
}
