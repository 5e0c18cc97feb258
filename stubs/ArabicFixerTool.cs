// Stand-in: a small working replacement, in our own code, for the Arabic Fixer asset's ArabicFixerTool.FixLine
// (shapes Arabic letters and orders them for left-to-right display). Written from the Unicode joining rules.
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Turns logical-order Arabic text into presentation-form glyphs in visual (left-to-right) order.
/// Diacritics (U+064B..U+0652) are kept, stay after their base letter and are transparent for joining.
/// </summary>
public static class ArabicFixerTool
{
    // Base letter -> forms as a string: isolated, final, initial, medial. Non-dual letters repeat isolated/final.
    private static readonly Dictionary<char, string> Forms = new Dictionary<char, string>
    {
        ['\u0621'] = "\uFE80\uFE80\uFE80\uFE80", ['\u0622'] = "\uFE81\uFE82\uFE81\uFE82", ['\u0623'] = "\uFE83\uFE84\uFE83\uFE84",
        ['\u0624'] = "\uFE85\uFE86\uFE85\uFE86", ['\u0625'] = "\uFE87\uFE88\uFE87\uFE88", ['\u0626'] = "\uFE89\uFE8A\uFE8B\uFE8C",
        ['\u0627'] = "\uFE8D\uFE8E\uFE8D\uFE8E", ['\u0628'] = "\uFE8F\uFE90\uFE91\uFE92", ['\u0629'] = "\uFE93\uFE94\uFE93\uFE94",
        ['\u062A'] = "\uFE95\uFE96\uFE97\uFE98", ['\u062B'] = "\uFE99\uFE9A\uFE9B\uFE9C", ['\u062C'] = "\uFE9D\uFE9E\uFE9F\uFEA0",
        ['\u062D'] = "\uFEA1\uFEA2\uFEA3\uFEA4", ['\u062E'] = "\uFEA5\uFEA6\uFEA7\uFEA8", ['\u062F'] = "\uFEA9\uFEAA\uFEA9\uFEAA",
        ['\u0630'] = "\uFEAB\uFEAC\uFEAB\uFEAC", ['\u0631'] = "\uFEAD\uFEAE\uFEAD\uFEAE", ['\u0632'] = "\uFEAF\uFEB0\uFEAF\uFEB0",
        ['\u0633'] = "\uFEB1\uFEB2\uFEB3\uFEB4", ['\u0634'] = "\uFEB5\uFEB6\uFEB7\uFEB8", ['\u0635'] = "\uFEB9\uFEBA\uFEBB\uFEBC",
        ['\u0636'] = "\uFEBD\uFEBE\uFEBF\uFEC0", ['\u0637'] = "\uFEC1\uFEC2\uFEC3\uFEC4", ['\u0638'] = "\uFEC5\uFEC6\uFEC7\uFEC8",
        ['\u0639'] = "\uFEC9\uFECA\uFECB\uFECC", ['\u063A'] = "\uFECD\uFECE\uFECF\uFED0", ['\u0641'] = "\uFED1\uFED2\uFED3\uFED4",
        ['\u0642'] = "\uFED5\uFED6\uFED7\uFED8", ['\u0643'] = "\uFED9\uFEDA\uFEDB\uFEDC", ['\u0644'] = "\uFEDD\uFEDE\uFEDF\uFEE0",
        ['\u0645'] = "\uFEE1\uFEE2\uFEE3\uFEE4", ['\u0646'] = "\uFEE5\uFEE6\uFEE7\uFEE8", ['\u0647'] = "\uFEE9\uFEEA\uFEEB\uFEEC",
        ['\u0648'] = "\uFEED\uFEEE\uFEED\uFEEE", ['\u0649'] = "\uFEEF\uFEF0\uFEEF\uFEF0", ['\u064A'] = "\uFEF1\uFEF2\uFEF3\uFEF4",
    };

    // Alef variant after lam -> lam-alef ligature: isolated, final.
    private static readonly Dictionary<char, string> LamAlef = new Dictionary<char, string>
    {
        ['\u0622'] = "\uFEF5\uFEF6", ['\u0623'] = "\uFEF7\uFEF8", ['\u0625'] = "\uFEF9\uFEFA", ['\u0627'] = "\uFEFB\uFEFC",
    };

    public static string FixLine(string text)
    {
        if (string.IsNullOrEmpty(text) || !text.Any(IsArabicLetter))
        {
            return text;
        }
        // Each '\n'-separated line is handled on its own, lines keep their order; a trailing '\r' stays at the end.
        return string.Join('\n', text.Split('\n').Select(line =>
        {
            string body = line.TrimEnd('\r');
            return body.Any(IsArabicLetter) ? Order(Shape(body)) + line.Substring(body.Length) : line;
        }));
    }

    private static bool IsArabicLetter(char c) => c >= '\u0600' && c <= '\u06FF' && char.IsLetter(c);
    private static bool IsMark(char c) => c >= '\u064B' && c <= '\u0652';
    private static bool IsDual(char c) => Forms.TryGetValue(c, out string f) && f[2] != f[0];
    private static bool IsLtr(char c) => char.IsDigit(c) || (char.IsLetter(c) && !IsRtl(c));
    private static bool IsRtl(char c) =>
        (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');

    // Index of the nearest non-diacritic character in direction step, or -1 / length when none.
    private static int Skip(string s, int i, int step)
    {
        int k = i + step;
        while (k >= 0 && k < s.Length && IsMark(s[k]))
        {
            k += step;
        }
        return k;
    }

    private static string Shape(string s)
    {
        var sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (!Forms.TryGetValue(s[i], out string f))
            {
                sb.Append(s[i]);
                continue;
            }
            int p = Skip(s, i, -1), j = Skip(s, i, 1);
            bool joinPrev = p >= 0 && IsDual(s[p]);
            char next = j < s.Length ? s[j] : '\0';
            if (s[i] == '\u0644' && LamAlef.TryGetValue(next, out string lig))
            {
                sb.Append(lig[joinPrev ? 1 : 0]).Append(s, i + 1, j - i - 1);
                i = j;
                continue;
            }
            bool joinNext = IsDual(s[i]) && next != '\u0621' && Forms.ContainsKey(next);
            sb.Append(f[joinPrev ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0)]);
        }
        return sb.ToString();
    }

    // Splits into tokens (a left-to-right run, or one character with its diacritics), then reverses the token order.
    private static string Order(string s)
    {
        var tokens = new List<string>();
        for (int start = 0, end; start < s.Length; start = end)
        {
            end = Skip(s, start, 1);
            if (IsLtr(s[start]))
            {
                // Take in neutrals (' ', '.', ':', ...) only before another left-to-right character; keep "50%" whole.
                for (int k = end; k < s.Length && !IsRtl(s[k]); k++)
                {
                    if (IsLtr(s[k]) || (s[k] == '%' && char.IsDigit(s[k - 1])))
                    {
                        end = k + 1;
                    }
                }
            }
            tokens.Add(Mirror(s.Substring(start, end - start)));
        }
        tokens.Reverse();
        return string.Concat(tokens);
    }

    private static string Mirror(string t) => t switch
    {
        "(" => ")", ")" => "(", "[" => "]", "]" => "[", "{" => "}", "}" => "{", "<" => ">", ">" => "<", _ => t,
    };
}
