/*
 * Returns the full text of every match of keyPattern, in order, as an array that is empty when
 * nothing matches.
 */
using System.Text.RegularExpressions;

namespace ObdaTro.FormSubmissionApi.SubmissionApi
{
    public class StringUtility
    {
        public static string[] CheckKeys(string stringToCheck, string keyPattern)
        {
            MatchCollection matches = Regex.Matches(stringToCheck, keyPattern);
            string[] result = new string[matches.Count];

            for (int i = 0; i < matches.Count; i++)
            {
                result[i] = matches[i].Value;
            }

            return result;
        }
    }
}
