/*
 * Splits delimited text into rows of fields, optionally treating the first line as a header whose
 * names map to column indexes. parse(string) normalises line endings and hands the lines to
 * parse(List), which peels off the header and feeds each remaining line to parseText. Rows
 * accumulate in Words, so repeated parse calls append to it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

namespace Zalriro
{
    public class Csv
    {
        public Csv(char separetor, string text, bool headerEnable)
        {
            Separetor = separetor;
            Words = new List<string[]>();
            HeaderEnable = headerEnable;
            HeaderIndex = new Dictionary<string, int>();

            if (text != null)
            {
                parse(text);
            }
        }

        public Csv(char separetor, string text) : this(separetor, text, true)
        {
        }

        public Csv(string text, bool headerEnable = true) : this(',', text, headerEnable)
        {
        }

        public char Separetor { get; set; }

        public string[] Headers { get; set; }

        public List<string[]> Words { get; set; }

        public bool HeaderEnable { get; set; }

        Dictionary<string, int> HeaderIndex { get; set; }


        public void parseText(string text)
        {
            // Blank or whitespace-only lines are skipped, including the empty last element that
            // parse(string) creates by appending a newline.
            if (string.IsNullOrEmpty(text.Trim()))
            {
                return;
            }
            var words = text.Split(Separetor);
            // With a header, every row must split into exactly as many fields as the header, e.g.
            // "1,2" under header "a,b,c" throws; there is no quote handling, so a separator inside
            // a value adds a field.
            if (HeaderEnable && words.Length != Headers.Length)
            {
                throw new ArgumentException("Elements length missmatch.", "text = \"" + text + "\"");
            }
            Words.Add(words);
        }

        public void parse(List<string> lines)
        {
            if (HeaderEnable)
            {
                Headers = lines[0].Split(Separetor);
                for (var i = 0; i < Headers.Count(); i++)
                {
                    // A repeated header name keeps the index of its last occurrence.
                    HeaderIndex[Headers[i]] = i;
                }
                // ヘッダー行を削除する。
                lines.RemoveAt(0);
            }

            foreach (var line in lines)
            {
                parseText(line);
            }
        }

        public void parse(string text)
        {
            // For example "a,b\r\n1,2" becomes "a,b\n1,2\n", which splits into "a,b", "1,2" and
            // "".
            text = text.Trim().Replace("\r", string.Empty) + "\n";
            parse(text.Split('\n').ToList());
        }

        /// <summary>
        /// 行列指定でセルの値を取得する
        /// </summary>
        /// <returns>セルの値</returns>
        /// <param name="row">Row.</param>
        /// <param name="column">Column.</param>
        public string get(int row, int column)
        {
            // Row 0 is the first data row when a header is enabled, because the header line is
            // removed before rows are stored.
            return Words[row][column];
        }

        /// <summary>
        /// 行とヘッダー指定でセルの値を取得する
        /// </summary>
        /// <returns>セルの値</returns>
        /// <param name="row">Row.</param>
        /// <param name="column">Column.</param>
        public string get(int row, string column)
        {
            // An unknown header name throws KeyNotFoundException from the dictionary lookup.
            return get(row, HeaderIndex[column]);
        }


    }
}
