/*
 * String conversions: number, date and version parsing, UTF-8 and Base64 round trips,
 * snake-to-Pascal conversion, and bounded left and right substrings.
 */
namespace Velrono.Extensions
{
    using System;
    using System.Linq;

    public static class StringExtensions
    {
        public static int Int(this string text)
        {
            return int.Parse(text);
        }

        /// <summary>
        /// With no format provider, parsing follows the current culture, so "1.5" can fail or be
        /// misread where the decimal separator is a comma. Malformed text throws FormatException.
        /// </summary>
        public static float Float(this string text)
        {
            return float.Parse(text);
        }

        public static double Double(this string text)
        {
            return double.Parse(text);
        }

        /// <summary>
        /// Splits on underscores, drops empty pieces, upper-cases the first character of each piece
        /// and leaves the rest unchanged. Examples: "user_id" → "UserId", "__a__b" → "AB",
        /// "HTTP_code" → "HTTPCode". Text made only of underscores gives "" because Aggregate
        /// starts from an empty seed.
        /// </summary>
        public static string SnakeToPascal(this string text)
        {
            if(string.IsNullOrEmpty(text))
            {
                return text;
            }

            return text.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1, s.Length - 1))
                .Aggregate(string.Empty, (s1, s2) => s1 + s2);
        }

        public static byte[] ToBytes(this string text)
        {
            return System.Text.Encoding.UTF8.GetBytes(text);
        }

        public static string FromBytes(this byte[] bytes)
        {
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        public static string ToBase64(this string text)
        {
            return ToBase64(ToBytes(text));
        }

        public static string ToBase64(this byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Decodes Base64 and then UTF-8; text that is not valid Base64 throws FormatException.
        /// </summary>
        public static string FromBase64(this string text)
        {
            return FromBytes(Convert.FromBase64String(text));
        }

        public static Version ToVersion(this string text)
        {
            // The Version constructor needs two to four dot-separated numeric parts, e.g. "1.2.3".
            return new Version(text);
        }

        public static DateTime ToDateTime(this string text)
        {
            return DateTime.Parse(text);
        }

        /// <summary>
        /// Return specified length characters from left.
        /// e.g. Left("abcde", 3) return "abc".
        /// </summary>
        /// <param name="text">Original string.</param>
        /// <param name="length">Count of characters for returning value.</param>
        /// <returns>Left specified length characters.</returns>
        public static string Left(this String text, int length)
        {
            // The length check runs before the null check, so a negative length throws even for
            // null text. Null text otherwise returns an empty string, not null.
            if (length < 0)
            {
                throw new ArgumentException("引数'length'は0以上でなければなりません。");
            }

            // textが空文字である。
            if (String.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // textの文字数がlength以下である。
            if (text.Length <= length)
            {
                return text;
            }

            return text.Substring(0, length);
        }

        /// <summary>
        /// Return specified length characters from right.
        /// e.g. Right("abcde", 3) return "cde".
        /// </summary>
        /// <param name="text">Original string.</param>
        /// <param name="length">Count of characters for returning value.</param>
        /// <returns>Right specified length characters.</returns>
        public static string Right(this String text, int length)
        {
            if (length < 0)
            {
                throw new ArgumentException("引数'length'は0以上でなければなりません。");
            }

            // textが空文字である。
            if (String.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // textの文字数がlength以下である。
            if (text.Length <= length)
            {
                return text;
            }

            // For "abcde" and 3, the start index is 5 - 3 = 2, giving "cde".
            return text.Substring(text.Length - length, length);
        }
    }
}
