using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// STOMP 1.2 frames as text: the command line, "name:value" header lines, a blank line, the body
/// and a NUL octet. Header names and values are escaped as 1.2 asks (backslash, CR, LF and colon),
/// except in CONNECT and CONNECTED frames. A frame read back gives the same command, headers and
/// body; of a repeated header the first one counts.
/// </summary>
public static class StompHelper
{
    public class StompMessage
    {
        private readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();

        public string Command { get; private set; }
        public string Body { get; private set; }

        public StompMessage(string command) : this(command, string.Empty)
        {
        }

        public StompMessage(string command, string body)
        {
            Command = command;
            Body = body ?? string.Empty;
        }

        /// <summary>
        /// A header's value, or null when the frame has none.
        /// </summary>
        public string this[string header]
        {
            get
            {
                string value;
                return mHeaders.TryGetValue(header, out value) ? value : null;
            }
            set { mHeaders[header] = value; }
        }

        public Dictionary<string, string> Headers
        {
            get { return mHeaders; }
        }
    }

    public static string Serialize(StompMessage message)
    {
        bool escape = EscapesHeaders(message.Command);
        StringBuilder frame = new StringBuilder();
        frame.Append(message.Command).Append('\n');
        foreach (KeyValuePair<string, string> header in message.Headers)
        {
            frame.Append(escape ? Escape(header.Key) : header.Key).Append(':')
                .Append(escape ? Escape(header.Value) : header.Value).Append('\n');
        }
        frame.Append('\n').Append(message.Body).Append('\0');
        return frame.ToString();
    }

    /// <summary>
    /// Reads one frame; a heart-beat (only line ends) or an empty text gives null.
    /// </summary>
    public static StompMessage Deserialize(string frame)
    {
        if (string.IsNullOrEmpty(frame) || frame.Trim('\r', '\n').Length == 0)
        {
            return null;
        }
        int pos = 0;
        string command = ReadLine(frame, ref pos);
        // Line ends before the command are heart-beats.
        while (command.Length == 0 && pos < frame.Length)
        {
            command = ReadLine(frame, ref pos);
        }
        bool escape = EscapesHeaders(command);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string line;
        while (pos < frame.Length && (line = ReadLine(frame, ref pos)).Length > 0)
        {
            int colon = line.IndexOf(':');
            if (colon < 0)
            {
                continue;
            }
            string name = escape ? Unescape(line.Substring(0, colon)) : line.Substring(0, colon);
            if (!headers.ContainsKey(name))
            {
                headers[name] = escape ? Unescape(line.Substring(colon + 1)) : line.Substring(colon + 1);
            }
        }
        pos = Math.Min(pos, frame.Length);
        int end = frame.IndexOf('\0', pos);
        StompMessage message = new StompMessage(command, end < 0 ? frame.Substring(pos) : frame.Substring(pos, end - pos));
        foreach (KeyValuePair<string, string> header in headers)
        {
            message[header.Key] = header.Value;
        }
        return message;
    }

    private static bool EscapesHeaders(string command)
    {
        return command != Constants.STOMP_CONNECT && command != Constants.STOMP_CONNECTED;
    }

    private static string ReadLine(string frame, ref int pos)
    {
        int end = frame.IndexOf('\n', pos);
        if (end < 0)
        {
            end = frame.Length;
        }
        string line = frame.Substring(pos, end - pos);
        pos = end + 1;
        return line.EndsWith("\r") ? line.Substring(0, line.Length - 1) : line;
    }

    private static string Escape(string text)
    {
        return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace(":", "\\c");
    }

    private static string Unescape(string text)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '\\' || i + 1 == text.Length)
            {
                result.Append(text[i]);
                continue;
            }
            char next = text[++i];
            result.Append(next == 'r' ? '\r' : next == 'n' ? '\n' : next == 'c' ? ':' : next);
        }
        return result.ToString();
    }
}
