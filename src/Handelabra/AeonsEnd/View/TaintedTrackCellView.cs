/*
 * One cell of a track display: Configure writes a number and its effect text into the two labels.
 */
using UnityEngine;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class TaintedTrackCellView : MonoBehaviour
    {
        public TextMeshProUGUI NumberLabel;
        public TextMeshProUGUI EffectLabel;

        public void Configure(int number, string effect)
        {
            NumberLabel.text = number.ToString();
            EffectLabel.text = effect;
        }
    }
}
