/*
 * Parses CSV text into a nested lookup keyed first by column header, then by row key. The result
 * is delivered through a callback instead of a return value. Parse stores the callback and a fresh
 * row list, GetLines scans characters one by one with quote handling to fill m_list, and
 * CollectWords checks row widths and builds the dictionaries. The callback receives null on empty
 * input, on no rows, on rows of unequal width, or when an exception occurs. Per-parse state lives
 * in instance fields, which each Parse call overwrites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CSVParser {

    const char m_delimiter = ',';

    /// <summary>
    /// Set by Parse and invoked by CollectWords, or by the catch in GetLines, to hand back the
    /// result or null.
    /// </summary>
    System.Action<Dictionary<string, Dictionary<string, string>>> m_callback;
    /// <summary>
    /// Parsed rows as lists of fields; row 0 is later used as the header row.
    /// </summary>
    List<List<string>> m_list;
    List<string> m_headers;

    public void Parse(string text, System.Action<Dictionary<string, Dictionary<string, string>>> callback)
    {
        // Empty input returns early with a null result, so the callback, row list and other fields
        // keep their earlier values.
        if (string.IsNullOrEmpty(text))
        {
            Debug.Log("CSVParser Error: text is empty or null!");
            if (callback != null) callback(null);
            return;
        }
        m_callback = callback;
        m_list = new List<List<string>>();
        GetLines(text);
    }

    /// <summary>
    /// Get all lines and fields
    /// </summary>
    /// <param name="file_contents"></param>
    void GetLines(string file_contents)
    {
        int end = file_contents.Length;
        int index = 0;
        List<string> current_line = new List<string>();
        int line_count = 0;
        StringBuilder current_field = new StringBuilder (string.Empty);
        bool in_quotes = false;

        while (index < end) {
            // index is advanced before the switch, so inside the cases index points at the next
            // character, and index == end means c is the last character.
            char c = file_contents [index++];

            // start
            switch (c)
            {
                case '"':
                    if (!in_quotes) {
                        // if quoted, end at next ", unless it's "" (whick is an escape)
                        // or end of field. eg 
                        // "yo" would be 'yo'
                        // as would ""yo"" be '"yo"'
                        // whereas "yo"x would be 'yox'
                        in_quotes = true;
                    } else {
                        // A closing quote as the very last character jumps to the newline case, so
                        // the final field and row are still flushed.
                        if (index == end)
                        {
                            in_quotes = false;
                            goto case '\n';
                        }
                        // Inside quotes a doubled quote yields one literal quote, e.g. "a""b"
                        // gives a"b; any other quote closes the quoted part.
                        if (file_contents [index] == '"') {
                            current_field.Append ("\"");
                            index++;
                        } else {
                            in_quotes = false;
                        }
                    }
                    break;

                // Carriage returns are dropped everywhere, even inside quotes, so CRLF and LF
                // files split the same way.
                case '\r':
                    break;

                // A blank line becomes a row with one empty field, which fails the width check
                // later unless every row has one column.
                case '\n':
                case m_delimiter:
                    // end of field
                    if (in_quotes) {
                        // Inside quotes, commas and newlines are kept as field text.
                        current_field.Append(c);
                    } else {
                        // end of field & end of line
                        current_line.Add(current_field.ToString());
                        // Clearing the builder reuses it for the next field.
                        current_field.Length = 0;
                        // end of line (or end of file)
                        if (c == '\n' || index == end) {
                            // A delimiter as the very last character leaves an empty last field.
                            if (c == m_delimiter) current_line.Add(string.Empty);
                            line_count++;
                            // The row is copied because current_line is cleared and reused for the
                            // next row.
                            m_list.Add(new List<string>(current_line)); // clone
                            current_line.Clear();
                        }
                    }
                    break;

                default:
                    current_field.Append(c);
                    // Text without a trailing newline would otherwise never flush its last field
                    // and row, so the code jumps to the newline case.
                    if (index == end)
                    {
                        goto case '\n';
                    }
                    break;
            }
        }
        // finishing
        try
        {
            // Exceptions raised while building the dictionaries, such as an ArgumentException from
            // duplicate header names, are logged and reported as null.
            CollectWords();
        }
        catch(System.Exception err)
        {
            Debug.LogError("CSVParser: " + err.ToString());
            if (m_callback != null) m_callback(null);
        }
    }

    /// <summary>
    /// Convert to one list
    /// </summary>
    void CollectWords()
    {

        // Non-empty text can still produce no rows, e.g. text made only of carriage returns.
        if(m_list == null || m_list.Count == 0)
        {
            Debug.LogError("CSVParser: list is null!");
            if (m_callback != null) m_callback(null);
            return;
        }

        // check equals fields of all lines
        for (int i = 1; i < m_list.Count; i++)
        {
            // Every row must have as many fields as the header row, or the whole parse yields
            // null.
            if (m_list[i].Count != m_list[0].Count)
            {
                Debug.LogError("CSVParser: count words not equal!");
                if (m_callback != null) m_callback(null);
                return;
            }
        }

        // convert
        Dictionary<string, Dictionary<string, string>> _targetDict = new Dictionary<string, Dictionary<string, string>>();
        // The header row names the columns; its first cell sits above the key column and is
        // skipped.
        List<string> _headersList = m_list[0];
        // set columns
        for (int i = 1; i < _headersList.Count; i++)
        {
            _targetDict.Add(_headersList[i], new Dictionary<string, string>());
        }
        // fill columns
        for (int i = 1; i < m_list.Count; i++)
        {
            List<string> _line = m_list[i];
            // The first cell of each data row is its key, e.g. header key,en,de and row
            // hello,Hi,Hallo give result["en"]["hello"] = "Hi".
            string _key = _line[0];
            for (int j = 1; j < _line.Count; j++)
            {
                // When a row key appears again, the first row's values are kept and later ones are
                // ignored.
                if (!_targetDict[_headersList[j]].ContainsKey(_key))
                {
                    _targetDict[_headersList[j]].Add(_key, _line[j]);
                }
            }
        }

        if (m_callback != null) m_callback(_targetDict);
    }
}
