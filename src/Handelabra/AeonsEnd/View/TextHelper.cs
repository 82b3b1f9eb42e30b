/*
 * Expands brace templates into TextMeshPro rich text. {BR} becomes a line break, or a space for
 * flavor text. {OR} becomes a bold OR, or a slash for short text. Every other token becomes sprite
 * tags tinted with hexColor, and numbers are drawn as overlapping digit sprites. On mobile
 * platforms it then rewrites mouse wording into touch wording.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;

namespace Handelabra.AeonsEnd.View
{
    public static class TextHelper
    {
        public static string ReplaceTemplates(this string text, string hexColor = null, bool shortText = false, bool flavorText = false)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Without a color, sprites are tinted white.
            if(hexColor == null)
            {
                hexColor = "FFFFFF";
            }

            // These exact-case replacements run before the regex. The evaluator's br and or checks
            // catch other casings such as {br}, and ignore the flavorText and shortText flags.
            if (flavorText)
            {
                text = text.Replace("{BR}", " ");
            }
            else
            {
                text = text.Replace("{BR}", System.Environment.NewLine);
            }

            if (shortText)
            {
                text = text.Replace("{OR}", "/");
            }
            else
            {
                text = text.Replace("{OR}", "<b>OR</b>");
            }

            MatchEvaluator eval = (Match match) =>
            {
                // Strips the braces: "{Abc12}" becomes "Abc12".
                string pattern = match.Value.Trim(new char[] { '{', '}' });

                if (pattern.ToLower() == "br")
                {
                    return System.Environment.NewLine;
                }
                if (pattern.ToLower() == "or")
                {
                    return "<b>OR</b>";
                }
                int number;
                // Two trailing digits: "Abc12" gives symbol "Abc", then sprites "1" and "2"
                // overlapped onto it with negative spacing.
                if (int.TryParse(pattern.Substring(pattern.Length - 2), out number))
                {
                    string symbol = pattern.Substring(0, pattern.Length - 2);
                    char firstDigit = number.ToString().First();
                    char lastDigit = number.ToString().Last();
                    return string.Format("<sprite name=\"{0}\" color=#{1}><space=-0.95em><sprite name=\"{2}\" color=#{3}><space=-0.55em><sprite name=\"{4}\" color=#{5}>",
                        symbol, hexColor, firstDigit, hexColor, lastDigit, hexColor);
                }
                // One trailing digit: "Abc3" gives the "Abc" sprite followed by the "3" sprite
                // pulled left by 0.8em.
                string lastCharacter = pattern.Substring(pattern.Length - 1);
                if (int.TryParse(lastCharacter, out number))
                {
                    string symbol = pattern.Substring(0, pattern.Length - 1);
                    return string.Format("<sprite name=\"{0}\" color=#{1}><space=-0.8em><sprite name=\"{2}\" color=#{3}>",
                        symbol, hexColor, number, hexColor);
                }
                else if (lastCharacter == "X")
                {
                    // An uppercase trailing X is drawn as an X sprite after the symbol, like a
                    // digit.
                    string symbol = pattern.Substring(0, pattern.Length - 1);
                    return "<sprite name=\"" + symbol + "\" color=#" + hexColor + "><space=-0.8em><sprite name=\"X\" color=#" + hexColor + ">";
                }
                // Any other token becomes a single sprite named by the whole token.
                return "<sprite name=\"" + pattern + "\" color=#" + hexColor + ">";
            };

            // The lazy .*? stops at the nearest closing brace, so "{A}{B}" yields two matches, not
            // one.
            string templatePattern = "{.*?}";
            string result = Regex.Replace(text, templatePattern, eval);

            if(Application.isMobilePlatform)
            {
                // "right click " is handled before the generic "click " replacement, so it becomes
                // "double tap" rather than "right tap".
                result = result.Replace("right click ", "double tap ").Replace("right clicked ", "double tapped ").Replace("Right click ", "Double tap ");
                result = result.Replace("hover over ", "tap and hold ").Replace("Hover over ", "Tap and hold ");
                result = result.Replace("click ", "tap ").Replace("click.", "tap.").Replace("clicks", "taps").Replace("Click ", "Tap ").Replace("clicked", "tapped").Replace("clicking", "tapping");
            }
           
            return result;
        }
    }
}
