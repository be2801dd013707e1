using System.IO;

namespace USTToolPro.Services
{
    /// <summary>
    /// Prepares the file system before SQLiteInitializer runs, which only creates the file and
    /// expects its folder to exist.
    /// </summary>
    public class StartupService
    {
        public void Initialize()
        {
            DatabaseService databaseService = new DatabaseService();

            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(
                Path.GetDirectoryName(
                    databaseService.DatabasePath));
        }
    }
}
