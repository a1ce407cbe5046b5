using System;
using System.Collections.Generic;
using System.Linq;

namespace Widgets.Camera
{
    /// <summary>
    /// Various utils that can be useful for camera detection extraction and validation
    /// </summary>
    public static class CameraUtils
    {
        private static bool IsISBN(this string self)
        {
            if (self == null)
                return false;
            if (self.Length == 10) // ISBN-10
            {
                if (!self.ToCharArray().Take(9).All(char.IsDigit))
                    return false;
                int sum = 0;
                string uCode = self.ToUpper();
                for (int i = 0; i < 10; i++)
                {
                    if (uCode[i] == 'X')
                    {
                        sum += 10 * (10 - i);
                        continue;
                    }
                    if (char.IsDigit(uCode[i]))
                    {
                        sum += (uCode[i] - '0') * (10 - i);
                        continue;
                    }
                    return false;
                }
                return (sum % 11 == 0);
            }
            if (self.Length == 13 && Isbn13Prefixes.Any(it=>self.StartsWith(it))) // verify if ISBN-13
            { 
                if (!self.ToCharArray().All(char.IsDigit))
                    return false;
                int[] digits = self.ToCharArray().Select(it => it - '0').ToArray();
                var sum = ((digits[1] + digits[3] + digits[5] + digits[7] + digits[9] + digits[11]) * 3) + digits[0] + digits[2] + digits[4] + digits[6] + digits[8] + digits[10];

                return digits[12] == (10 - (sum % 10)) % 10;
            }
            return false;
        }

        /// <summary>
        /// Specifies the prefix of ISBN 13 numbers (different than 10 digits)
        /// </summary>
        static string[] Isbn13Prefixes = new string[] { "978","979","290"}; // known prefixes

        /// <summary>
        /// Joins all strings together
        /// </summary>
        /// <typeparam name="T">The string objects</typeparam>
        /// <param name="self">The objects to make strings of</param>
        /// <returns>The concatinated strings</returns>
        public static string JoinStrings<T>(this IEnumerable<T> self) => string.Join(string.Empty,self.Select(it=>it+string.Empty).ToArray());

        private static bool TryExtractIsbn13(this string source, out string result)
        {
            var numbers=JoinStrings((source ?? "").ToCharArray().Where(it=>char.IsDigit(it)));

            for (int i = 0; i <= numbers.Length - 13; i++)
            {
                var current = JoinStrings(numbers.ToCharArray().Skip(i).Take(13));
                if (IsISBN(current))
                {
                    result = current;
                    return true;
                }
            }

            result = null;
            return false;
        }

        private static bool TryExtractIsbn10(this string source, out string result)
        {
            var numbers = JoinStrings((source ?? "").ToCharArray().Where(it => char.IsDigit(it) || it=='x' || it=='X'));

            for (int i = 0; i <= numbers.Length - 10; i++)
            {
                var current = JoinStrings(numbers.ToCharArray().Skip(i).Take(10));
                if (IsISBN(current))
                {
                    result = current;
                    return true;
                }
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Enumerates internal list of strings as continuous digits and ISBN-10 check characters X (since OCR might return weird separators in between)
        /// </summary>
        /// <returns>Enumerable of continuous digits (and X) as strings</returns>
        public static IEnumerable<string> EnumerateChunks(IEnumerable<string> obj)
        {
            List<char> word = new List<char>();
            int charsNotMatched = 0; // this is a limit, if there are more than 3 character that are not digits (or X) in a row, then we have a break
            foreach (var item in obj)
            {
                foreach (var line in item.Split('\n'))
                {
                    word.Clear();
                    charsNotMatched = 0;
                    foreach (var c in line)
                    {
                        if (char.IsDigit(c) || c == 'x' || c == 'X')
                        {
                            if (charsNotMatched > 3 && word.Count > 0)
                            {
                                yield return string.Join("", word);
                                word.Clear();
                            }
                            word.Add(c);
                            charsNotMatched = 0;
                        }
                        else
                        {
                            charsNotMatched++;
                        }
                    }
                    if (word.Count > 0)
                    {
                        yield return string.Join("", word);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts all the ISBN (10 or 13 based) from the given detection
        /// </summary>
        /// <param name="detection">The detection to extract ISBNs from</param>
        /// <returns>The detected ISBNs</returns>
        public static IEnumerable<string> GetIsbnList(this CameraDetectionsResult detection)
        {
            // extract the barcodes
            foreach (var item in detection.Barcodes)
            {
                if (IsISBN(item.Value))
                    yield return item.Value;
            }
            // extract the isbns13 from text
            foreach (var item in EnumerateChunks(detection.TextBlocks.Select(it => it.Text)))
            {
                if (TryExtractIsbn13(item, out var result))
                    yield return result;
            }
            // extract the isbns10 from text
            foreach (var item in EnumerateChunks(detection.TextBlocks.Select(it => it.Text)))
            {
                if (TryExtractIsbn10(item, out var result))
                    yield return result;
            }
        }
    }
}
