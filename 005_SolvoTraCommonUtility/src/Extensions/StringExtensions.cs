/*
 * Turns text into plainer Latin letters in two ways. RemoveDiacritics splits each character into a
 * base letter plus combining marks, drops the nonspacing marks and recombines what is left.
 * LatinizeGermanCharacters spells out German umlauts and sharp s as two letters. It chooses all
 * capitals or only a leading capital by looking at the neighbouring characters. If both run on the
 * same text, LatinizeGermanCharacters has to come first, because RemoveDiacritics turns ä into a
 * and leaves nothing for it to expand.
 */
using System;
using System.Globalization;
using System.Text;

namespace SolvoTra.Common.Utility.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveDiacritics(this string text)
        {
            // FormD turns "é" into "e" plus a combining accent, which the loop then skips, so
            // "Café" becomes "Cafe". Letters with no decomposition, such as "ß" or "ø", pass
            // through unchanged. A null text throws NullReferenceException here.
            string normalizedString = text.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder(normalizedString.Length);

            for (int i = 0; i < normalizedString.Length; i++)
            {
                char c = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string LatinizeGermanCharacters(this string str)
        {
            // Only precomposed characters are matched, so an umlaut written as a vowel followed by
            // a combining diaeresis is copied unchanged.
            StringBuilder sb = new StringBuilder(str.Length);
            for (int i = 0; i < str.Length; i++)
            {
                switch (str[i])
                {
                    case 'ä':
                        sb.Append("ae");
                        break;
                    case 'ö':
                        sb.Append("oe");
                        break;
                    case 'ü':
                        sb.Append("ue");
                        break;
                    case 'Ä':
                        // Because && binds tighter than ||, the condition reads as "left neighbour
                        // is uppercase" or "right neighbour is uppercase". So "ÄRGER" gives
                        // "AERGER", while "Äpfel" and a lone "Ä" give "Aepfel" and "Ae".
                        if (i > 0 && char.IsUpper(str[i - 1]) || (str.Length > i + 1 && char.IsUpper(str[i + 1])))
                        {
                            sb.Append("AE");
                        }
                        else
                        {
                            sb.Append("Ae");
                        }
                        break;
                    case 'Ö':
                        if (i > 0 && char.IsUpper(str[i - 1]) || (str.Length > i + 1 && char.IsUpper(str[i + 1])))
                        {
                            sb.Append("OE");
                        }
                        else
                        {
                            sb.Append("Oe");
                        }
                        break;
                    case 'Ü':
                        if (i > 0 && char.IsUpper(str[i - 1]) || (str.Length > i + 1 && char.IsUpper(str[i + 1])))
                        {
                            sb.Append("UE");
                        }
                        else
                        {
                            sb.Append("Ue");
                        }
                        break;
                    case 'ß':
                        // ß is a lowercase letter but still looks at its neighbours, so "STRAßE"
                        // gives "STRASSE" and "Straße" gives "Strasse".
                        if (i > 0 && char.IsUpper(str[i - 1]) || (str.Length > i + 1 && char.IsUpper(str[i + 1])))
                        {
                            sb.Append("SS");
                        }
                        else
                        {
                            sb.Append("ss");
                        }
                        break;
                    default:
                        sb.Append(str[i]);
                        break;
                }
            }

            return sb.ToString();
        }
    }
}
