// Stand-in for the user reporting service (feedback reports): a report is not sent anywhere; it is written to a file
// under UnityEngine.Application.persistentDataPath/UserReports and logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace UserReporting
{
    public class UserReport
    {
        public string Summary { get; set; }
        public string Description { get; set; }
        public DateTime Created { get; } = DateTime.UtcNow;
        public Dictionary<string, byte[]> Attachments { get; } = new Dictionary<string, byte[]>();
    }

    public static class UserReportingClient
    {
        /// <summary>Writes the report: its text, then each attachment beside it. Returns the report's file.</summary>
        public static string Send(UserReport report)
        {
            string folder = Path.Combine(Application.persistentDataPath, "UserReports");
            Directory.CreateDirectory(folder);
            string name = "Report-" + report.Created.ToString("yyyyMMdd-HHmmss-fff");
            string file = Path.Combine(folder, name + ".txt");
            File.WriteAllText(file, report.Summary + Environment.NewLine + Environment.NewLine + report.Description, Encoding.UTF8);
            foreach (var attachment in report.Attachments) File.WriteAllBytes(Path.Combine(folder, name + "-" + attachment.Key), attachment.Value);
            Debug.Log("User report written: " + file);
            return file;
        }
    }
}
