/*
 * Text helpers for filters and WHERE clauses. Two methods convert between a space-separated
 * wildcard filter such as A* B and an anchored regular expression such as ^A.*$|^B$. A third scans
 * a WHERE clause for @-prefixed variable names.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Xtract.Common;

public class UniversalFunctions
{
  public static string RegExToSimpleFilter(string regExPattern)
  {
    // Removes unescaped ^ and $, turns unescaped .* into * and unescaped | into a space, then
    // unescapes. For example, ^A.*$|^B$ becomes A.*|B, then A*|B, then A* B.
    return Regex.Unescape(Regex.Replace(Regex.Replace(Regex.Replace(regExPattern, "([^\\\\]|^)[\\^\\$]", "$1"), "([^\\\\]|^)\\.\\*", "$1*"), "([^\\\\]|^)\\|", "$1 ")).Trim(' ');
  }

  /// <summary>
  /// Tracing A* B: it is escaped to A\*\ B, the space is restored, runs of \* collapse to *, each
  /// word is anchored as ^A*$|^B$, and finally * becomes .*.
  /// </summary>
  public static string SimpleFilterToRegEx(string simplePattern)
  {
    string input = simplePattern.Trim(' ');
    string str = Regex.Escape(input);
    str = str.Replace("\\ ", " ");
    str = Regex.Replace(str, "(\\\\\\*)+", "*");
    str = Regex.Replace(str, "^([^ ]+)", "^$1$");
    str = Regex.Replace(str, " +([^ ]+)", "|^$1$");
    str = str.Replace("*", ".*");
    // An empty or all-space pattern gives .*, which matches everything.
    if (str.Trim().Length == 0)
    {
      str = ".*";
    }
    return str;
  }

  public static string[]? GetVariablesOutOfWhere(string Where)
  {
    if (string.IsNullOrEmpty(Where))
    {
      return (string[]) null;
    }
    if (!Where.EndsWith(" "))
    {
      // The trailing space makes a variable at the very end reach the else branch, so it is
      // stored.
      Where += " ";
    }
    ArrayList arrayList = new ArrayList();
    bool flag = false;
    bool quote = false;
    string s = "";
    bool bracket = false;
    checked
    {
      for (int index = 0; index < Where.Length; ++index)
      {
        if (flag)
        {
          if (Where.Substring(index, 1).Equals("[") && !quote)
            bracket = true;
          else if (!bracket && "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQGRSTUVWXYZ1234567890_".Contains(Where.Substring(index, 1)))
            s += Where.Substring(index, 1);
          else if (bracket && "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQGRSTUVWXYZ1234567890_:.-".Contains(Where.Substring(index, 1)))
            s += Where.Substring(index, 1);
          else
          {
            // Each name is kept once, in order of first appearance.
            if (s.Length > 0 && !arrayList.Contains((object) s))
              arrayList.Add((object) s);
            s = "";
            flag = false;
          }
        }
        else
        {
          if (Where.Substring(index, 1).Equals("@") && !quote)
            flag = true;
          // Single and double quotes toggle one shared flag, and this is checked only while no
          // variable is being read.
          if (Where.Substring(index, 1).Equals("'") || Where.Substring(index, 1).Equals("\""))
            quote = !quote;
        }
        if (Where.Substring(index, 1).Equals("]") && !quote)
          bracket = false;
      }
      string[]? variablesOutOfWhere = new string[arrayList.Count];
      for (int index = 0; index < arrayList.Count; ++index)
        variablesOutOfWhere[index] = arrayList[index].ToString();
      return variablesOutOfWhere;
    }
  }
}
