/*
 * Displays one statistics line by writing the given text into its label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class StatisticsCell : MonoBehaviour
    {
        public TextMeshProUGUI Label;

        public void Configure(string text)
        {
            Label.text = text;
        }
    }
}
