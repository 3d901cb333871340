/*
 * Cleans up Cyrillic text with regular expressions, mainly author lists and headings. RAutors
 * passes text through RemAuthor, which strips commas, periods and spaces and then puts separators
 * back between surnames and initials through RemAuthorN1 or RemAuthorN2. It then corrects a fixed
 * set of word endings through TerminationReplace. RAutors and RZag return an empty string when
 * their input comes out unchanged, so callers can tell whether anything was corrected. Most scans
 * rest on FindErrorCombination, which gives the index of the first regex match or -1.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WiseExDll
{
    public class WiseEx
    {
        public static string ReplaceCharInString(string str, int index, char newSymb)
        {
            // Removes the character at index and inserts newSymb in its place, e.g. ("кот", 1,
            // 'и') gives "кит"; an index outside the string throws.
            return str.Remove(index, 1).Insert(index, Convert.ToString(newSymb));
        }

        public static string RemAuthor(string strIn)
        {
            // A null input throws inside the try and comes back as null.
            try
            {
                strIn = strIn.Replace(",", "");
                strIn = strIn.Replace(".", "");
                strIn = strIn.Replace(" ", "");

                // Three capitals at the start mean the initials come first (as in "ИПИванов"), so
                // RemAuthorN1 handles it; otherwise the surname is taken to come first.
                Regex regex = new Regex(@"^[А-Я]{3}");
                Match match = regex.Match(strIn);

                if (match.Success)
                    strIn = RemAuthorN1(strIn);
                else
                    strIn = RemAuthorN2(strIn);
            }
            catch (Exception)
            {
                return strIn;
            }
            return strIn;
        }


        public static string RemAuthorN1(string strIn)
        {

            //строчное < заглавное
            int n = FindErrorCombination(strIn, @"[а-я][А-Я](?=(.))");
            // n points at the lowercase letter, so n++ moves the insert to just before the capital
            // that starts the next name; the lookahead skips a capital that ends the string.
            while (n > -1) { n++; strIn = strIn.Insert(n, ", "); n = FindErrorCombination(strIn, @"[а-я][А-Я](?=(.))"); }

            //заглавное == заглавное
            n = FindErrorCombination(strIn, @"[А-Я][А-Я]");
            // Example: "ИПИванов" becomes "И. ПИванов", then "И. П. Иванов"; the loop stops once
            // no two capitals are adjacent.
            while (n > -1) { n++; strIn = strIn.Insert(n, ". "); n = FindErrorCombination(strIn, @"[А-Я][А-Я]"); }
            return strIn;
        }

        public static string RemAuthorN2(string strIn)
        {
            //заглавное заглавное строчное
            int n = FindErrorCombination(strIn, @"[А-Я][А-Я][а-я]");
            // Two capitals followed by a lowercase letter mean initials run into the next surname,
            // e.g. "ИвановИПСидоров" becomes "ИвановИП, Сидоров".
            while (n > -1) { n++; strIn = strIn.Insert(n, ", "); n = FindErrorCombination(strIn, @"[А-Я][А-Я][а-я]"); }

            //заглавное заглавное !строчное
            n = FindErrorCombination(strIn, @"[А-Я][А-Я](?!([а-я]))");
            while (n > -1)
            {
                // Inserts go right to left so n and n + 1 still point at the two capitals:
                // "ИвановИП" (n = 6) becomes "ИвановИП.", then "ИвановИ. П.", then "Иванов И. П.".
                strIn = strIn.Insert(n + 2, @".");
                strIn = strIn.Insert(n + 1, @". ");
                strIn = strIn.Insert(n, @" ");
                n = FindErrorCombination(strIn, @"[А-Я][А-Я](?!([а-я]))");
            }
            return strIn;
        }


        //внутренняя работа
        public static string GetSubeltByTemplate(string strIn, string template, int offset)
        {
            string strOut = "";
            bool flagChet = true;
            try
            {
                // An invalid template throws here, and the catch then returns an empty string.
                Regex regex = new Regex(template);
                Match match = regex.Match(strIn);

                while (match.Success)
                {
                    if (flagChet)
                        flagChet = false;
                    else strOut += " ";

                    strOut += match.Value;

                    // A match ending in spaces is trimmed, so the matches end up joined by single
                    // spaces.
                    if (strOut.LastIndexOf(' ') == (strOut.Length - 1))
                    {
                        strOut = strOut.TrimEnd(' ');
                    }
                    match = match.NextMatch();
                }
            }
            catch (Exception)
            {

            }
            return strOut;
        }

        public static string GetSubeltByTemplate(string strIn, string template, int start, int end)
        {
            // Keeps only the characters from start up to end when the range is ordered and
            // non-negative; otherwise the whole string is searched. An end past the string length
            // throws here, outside any catch.
            if ((end >= start) && (start >= 0))
                strIn = strIn.Substring(start, end - start);
            return GetSubeltByTemplate(strIn, template, start);
        }

        public static int FindErrorCombination(string strIn, string template)
        {
            Regex regex = new Regex(template);
            Match match = regex.Match(strIn);

            if (match.Success)
            {
                return match.Index;
            }
            return -1;
        }

        public static int FindErrorCombinations(string strIn)
        {
            // Finds the start of three lowercase vowels in a row, else three listed consonants,
            // else a hard sign that ends a word; the lookahead checks the letters and the three
            // dots consume them.
            int n = FindErrorCombination(strIn, @"(?=[аеиоуюяэ]{3})(.)(.).");
            if (n == -1) n = FindErrorCombination(strIn, @"(?=[йцкнгшщзхъфвпрлджчсмтьб]{3})(.)(.).");
            if (n == -1) n = FindErrorCombination(strIn, @"[ъЪ]\b");
            return n;
        }

        public static string FamilyRemount(string strIn)
        {
            return "";
        }


        public static string TerminationReplace(string strIn, string termErr, string termTrue)
        {
            // termErr goes into the pattern unescaped, so it is read as regex syntax. Example: in
            // "Петрое", "ое" sits at 4 and ends the word, so the result is "Петров".
            int n = FindErrorCombination(strIn, @"(?!^)" + termErr + @"\b");

            // Only a match past index 0 is looked for and replaced, and the recursion repeats until
            // no word-final occurrence remains.
            if (n > 0)
            {
                strIn = strIn.Remove(n, termErr.Length);
                strIn = strIn.Insert(n, termTrue);
                strIn = TerminationReplace(strIn, termErr, termTrue);
            }

            return strIn;
        }


        public static string RAutors(string strIn)
        {
            string strInTemplate = strIn;
            // Example: "Петрое И.П." becomes "Петрое И. П." here and "Петров И. П." after the "ое"
            // step.
            string strOut = RemAuthor(strIn);
            // Each replacement runs on the previous result, so an ending made by one step can be
            // rewritten by a later one.
            strOut = TerminationReplace(strOut, "ое", "ов");
            strOut = TerminationReplace(strOut, "ии", "ин");
            strOut = TerminationReplace(strOut, "ип", "ин");
            strOut = TerminationReplace(strOut, "ее", "ев");
            strOut = TerminationReplace(strOut, "ав", "ов");
            strOut = TerminationReplace(strOut, "иа", "на");
            strOut = TerminationReplace(strOut, "сва", "ева");
            if (strInTemplate != strOut) return strOut;
            return "";
        }

        public static string RZag(string strIn)
        {
            string strInTemplate = strIn;
            int n = FindErrorCombination(strIn, @"[\.,:]$");
            // Strips trailing '.', ',' and ':' one at a time, e.g. "Глава 1.:" becomes "Глава 1".
            while (n > -1) { strIn = strIn.Remove(n, 1); n = FindErrorCombination(strIn, @"[\.,:]$"); }

            n = FindErrorCombination(strIn, @"(?=(\b))(-)(\s)");
            // The \b lookahead holds only after a word character, since '-' is not one. n += 1
            // steps from the hyphen to the whitespace after it, so "северо- запад" becomes
            // "северо-запад".
            while (n > -1) { strIn = strIn.Remove(n += 1, 1); n = FindErrorCombination(strIn, @"(?=(\b))(-)(\s)"); }
            if (strInTemplate != strIn) return strIn;
            return "";
        }

    }
}
