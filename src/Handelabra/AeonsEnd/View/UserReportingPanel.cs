/*
 * CreateUserReport must run before SendClicked, since it is the only place _report is set and both
 * handlers clear it. It gathers the machine details, the debug history and the continue-game save
 * (if one exists) into a pending report, then shows the panel. Send or Cancel hides the panel
 * again and tells MenuPanel how the feedback ended.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UserReporting;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The feedback form of the in-game menu: a report of the log and the current save, with a summary and a description the
    /// player types, sent through user reporting (Send) or dropped (Cancel).
    /// </summary>
    public class UserReportingPanel : MonoBehaviour
    {
        public MenuPanel MenuPanel;
        public InputField SummaryInput;
        public InputField DescriptionInput;
        public Button SendButton;
        public Button CancelButton;

        /// <summary>
        /// Holds whatever UserReportingClient.Send returned for the most recent report, and stays
        /// null until a report is sent.
        /// </summary>
        public string LastReportFile { get; private set; }

        /// <summary>
        /// The report being filled in. It is null outside the span from CreateUserReport to Send or
        /// Cancel.
        /// </summary>
        private UserReport _report;

        public void CreateUserReport()
        {
            // The description starts as the machine details and the debug history, one entry per
            // line. SendClicked later puts the player's own text in front of it.
            _report = new UserReport
            {
                Description = BuildInfo.GetSystemInformationText(true) + Environment.NewLine + string.Join(Environment.NewLine, Debug.History.ToList()),
            };
            string continueName = GameSerializer.GetContinueGameFileName();
            if (GameSerializer.DoesSaveFilenameExist(continueName))
            {
                // The save goes in as raw bytes under its own file name, so the report carries the
                // game in progress.
                _report.Attachments[continueName] = GameSerializer.ReadBytes(continueName);
            }
            // Clears any text left in the fields from an earlier report.
            SummaryInput.text = "";
            DescriptionInput.text = "";
            gameObject.SetActive(true);
        }

        public void SendClicked()
        {
            _report.Summary = SummaryInput.text;
            // If the player types "Crash", the description becomes "Crash", then a blank line,
            // then the system info and log gathered by CreateUserReport.
            _report.Description = DescriptionInput.text + Environment.NewLine + Environment.NewLine + _report.Description;
            LastReportFile = UserReportingClient.Send(_report);
            _report = null;
            gameObject.SetActive(false);
            MenuPanel.FeedbackDone();
        }

        public void CancelClicked()
        {
            _report = null;
            gameObject.SetActive(false);
            MenuPanel.FeedbackCancelled();
        }
    }
}
