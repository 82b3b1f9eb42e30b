using System;
using System.Linq;
using UnityEngine;
using UserReporting;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The feedback panel of the in-game menu: a report of the log and the current save, sent through user reporting.
    /// </summary>
    public class UserReportingPanel : MonoBehaviour
    {
        public MenuPanel MenuPanel;

        public string LastReportFile { get; private set; }

        public void CreateUserReport()
        {
            var report = new UserReport
            {
                Summary = "Feedback from " + BuildInfo.VersionString,
                Description = BuildInfo.GetSystemInformationText(true) + Environment.NewLine + string.Join(Environment.NewLine, Debug.History.ToList()),
            };
            string continueName = GameSerializer.GetContinueGameFileName();
            if (GameSerializer.DoesSaveFilenameExist(continueName))
            {
                report.Attachments[GameSerializer.GetSaveFileFullName(continueName)] = GameSerializer.ReadBytes(continueName);
            }
            LastReportFile = UserReportingClient.Send(report);
            MenuPanel.FeedbackDone();
        }
    }
}
