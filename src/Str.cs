/*
 * Static helpers that find and cut tagged fragments out of text, case-insensitively unless a
 * StringComparison is passed, plus UTF-8 Base64 conversion. FindBeginTag and FindEndTag work as a
 * pair to match nested tags. ExportTags uses them to collect every top-level fragment in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

// Static utility class for working and parsing strings
public class Str
{
    public static string Base64Encode(string s)
    {
        // A null or empty input gives an empty string, for both encoding and decoding.
        if (s != null && s.Length > 0)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            return Convert.ToBase64String(bytes);
        }
        return "";
    }

    public static string Base64Decode(string s)
    {
        if(s != null && s.Length > 0)
        {
            // Convert.FromBase64String throws FormatException for input that is not valid Base64.
            byte[] bytes = Convert.FromBase64String(s);
            return Encoding.UTF8.GetString(bytes);
        }
        return "";
    }

    public static string getSubstring(string text, string begin, string end, int startIndex)
    {
        int pos = -1;
        return getSubstring(text, begin, end, startIndex, ref pos);
    }

    // gets a substring from text, starting at startIndex between {begin, end} tag
    public static string getSubstring(string text, string begin, string end, int startIndex, ref int pos)
    {
        // The result includes both tags. For example, text "a<b>x</b>" with begin "<b>" and end
        // "</b>" gives "<b>x</b>" with pos = 1. When no pair is found, it returns "" and pos = -1.
        string retVal = "";
        pos = -1;
        int start = text.IndexOf(begin, startIndex, StringComparison.OrdinalIgnoreCase);
        if (start >= 0)
        {
            int stop = text.IndexOf(end, start + begin.Length, StringComparison.OrdinalIgnoreCase);
            if (start >= 0 && stop > start)
            {
                retVal = text.Substring(start, stop + end.Length - start);
                pos = start;
            }
        }
        return retVal;
    }

    // returns string between begin and end. e.g. text = "...<body>    something </body>..."; returns '    something '
    public static string getInnerString(string text, string begin, string end, int startIndex)
    {
        string retVal = ""; 
        int start = text.IndexOf(begin, startIndex, StringComparison.OrdinalIgnoreCase);
        if (start >= 0)
        {
            int stop = text.IndexOf(end, start + begin.Length, StringComparison.OrdinalIgnoreCase);
            // Requires at least one character between the tags. For example, "<b>x</b>" gives "x",
            // while "<b></b>" gives "".
            if (start >= 0 && stop > (start + begin.Length))
            {
                retVal = text.Substring(start + begin.Length, stop - start - begin.Length);
            }
        }
        return retVal;
    }
    
    // returns index of first found in anyOf list.
    public static int IndexOfAny(string text, string[] anyOf, int startIndex, ref string result)
    {
        return IndexOfAny(text, anyOf, startIndex, StringComparison.OrdinalIgnoreCase, ref result);
    }
    // same as above with StringComparison argument
    public static int IndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp, ref string result)
    {
        int found = -1;
        foreach (string s in anyOf)
        {
            int index = text.IndexOf(s, startIndex, comp);
            if (index >= 0)
            {
                // Keeps the earliest match. On a tie, the string that appears first in anyOf wins
                // because the comparison is strict. If nothing matches, result is left unchanged.
                if (index < found || found < 0) { found = index; result = s; }
            }
        }
        return found;
    }

    public static int IndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp)
    {
        string s = "";
        return IndexOfAny(text, anyOf, startIndex, comp, ref s);
    }

    public static int LastIndexOfAny(string text, string[] anyOf, int startIndex)
    {
        return LastIndexOfAny(text, anyOf, startIndex, StringComparison.OrdinalIgnoreCase);
    }

    public static int LastIndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp)
    {
        int found = -1;
        foreach (string s in anyOf)
        {
            // Searches backward from startIndex and returns the greatest index found. Which string
            // matched is not reported.
            int index = text.LastIndexOf(s, startIndex, comp);
            if (index >= 0 && index > found)
            {
                found = index; 
            }
        }
        return found;
    }

    public static string getOuterString(string html, string begin, string end, string middle, int index)
    {
        string retVal = "";
        int start = html.IndexOf(middle, index, StringComparison.OrdinalIgnoreCase);
        if (start >= 0)
        {
            // Finds middle first, then the last begin at or before it and the first end after it.
            // It returns the span from begin through the end of end.
            int from = html.LastIndexOf(begin, start, StringComparison.OrdinalIgnoreCase);
            int untill = html.IndexOf(end, start + middle.Length, StringComparison.OrdinalIgnoreCase);
            if (from >= 0 && untill > from)
                retVal = html.Substring(from, untill - from + end.Length);
        }
        return retVal;
    }

    public static int FindBeginTag(string text, string tagName, int startIndex)
    {
        string t = "";
        return FindBeginTag(text, tagName, startIndex, ref t);
    }

    // Warning: fragment '...< mytag ...>...</ mytag  >' won't work. Simple enough to reformat.
    public static int FindBeginTag(string text, string tagName, int startIndex, ref string beg)
    {
        // Matching "<tag " or "<tag>" stops a shorter name from matching inside a longer one. For
        // example, "tab" does not match "<table".
        string first = "<"+tagName + " ";
        string second = "<"+tagName + ">";

        return IndexOfAny(text, new string[] { first, second }, startIndex, ref beg);
    }

    public static int FindEndTag(string text, string tagName, int startIndex)
    {
        string t = "";
        return FindEndTag(text, tagName, startIndex, ref t);
    }

    // Returns index of '</tag>' that closes the fragment starting at startIndex, skipping nested tags. count is nesting level
    public static int FindEndTag(string text, string tagName, int startIndex, ref string end)
    {
        end = "</" + tagName+">";
        int count = 0;
        int index = startIndex;
        while (index >= 0)
        {
            string t = "";
            // Whichever comes first wins: a nested begin tag raises count, and an end tag either
            // closes a nesting level or, at level 0, is the answer. For example, in
            // "<b><b>x</b></b>" with startIndex 3, the nested tag at 3 makes count 1. The end tag
            // at 7 brings it back to 0, and the end tag at 11 is returned.
            int tt = FindBeginTag(text, tagName, index, ref t);
            int t1 = t.Length;

            int et = text.IndexOf(end, index, StringComparison.OrdinalIgnoreCase);
            // With no end tag left, the result is -1 even if begin tags remain.
            if (et < 0) return -1;
            else if (et < tt|| tt < 0)
            {
                if (count == 0) return et;
                else count--;
                index = et + end.Length;
            }
            else
            {
                count++;
                index = tt + t1;
            }
        }
        return -1;
    }

    public static List<string> ExportTags(string text, string tagName, int startIndex)
    {
        List<string> exports = new List<string>();
        int index = startIndex;
        while(index >= 0)
        {
            string t = "";
            // When no begin tag is left, index becomes -1. FindEndTag then returns -1 without
            // searching, and the loop ends.
            index = FindBeginTag(text, tagName, index, ref t);
            string e = "";
            int end = FindEndTag(text, tagName, index + t.Length, ref e);
            if (end > index)
            {
                string s = text.Substring(index, end + e.Length - index);
                exports.Add(s);
                // Searching continues after the closing tag, so tags nested inside an exported
                // fragment are never exported separately.
                index = end+e.Length;
            }
            else index = -1;
        }
        return exports;
    }
}
