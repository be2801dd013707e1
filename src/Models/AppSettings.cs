/*
 * Plain settings container with two backup switches, a version string and five folder paths, all
 * false or null until filled in.
 */
namespace USTToolPro.Models
{
    public class AppSettings
    {
        public string Version { get; set; }
        public bool AutoBackup { get; set; }
        public bool BackupOnExit { get; set; }

        public string DatabaseFolder { get; set; }
        public string BackupFolder { get; set; }
        public string ReportFolder { get; set; }
        public string ExportFolder { get; set; }
        public string DocumentFolder { get; set; }
    }
}
