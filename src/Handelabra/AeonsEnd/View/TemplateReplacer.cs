/*
 * On Awake, rewrites the attached TextMeshPro text once, expanding brace templates into sprites
 * tinted with SymbolColor.
 */
using UnityEngine;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TemplateReplacer : MonoBehaviour
    {
        public Color SymbolColor = Color.white;

        private void Awake()
        {
            TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
            text.text = TextHelper.ReplaceTemplates(text.text, HexColor.RGBToHex(SymbolColor));
        }
    }
}
