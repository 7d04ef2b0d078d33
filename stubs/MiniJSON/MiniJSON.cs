// Stand-in for the MiniJSON script: JSON text to plain objects (Dictionary<string, object>,
// List<object>, long, double, string, bool, null).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        // Returns null for empty or malformed text. Whole numbers come back as long, others as double;
        // with numbersAsDouble every number comes back as double.
        public static object Deserialize(string json, bool numbersAsDouble = false)
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            Parser p = new Parser { mText = json, mDoubles = numbersAsDouble };
            try {
                object value = p.Value();
                p.SkipSpace();
                // Text left after the first value makes the result null in this stub; MiniJSON
                // returns the first value and ignores whatever follows it.
                return p.mPos == json.Length ? value : null;
            } catch (FormatException) {
                return null;
            }
        }

        private class Parser
        {
            public string mText;
            public int mPos;
            public bool mDoubles;

            public void SkipSpace()
            {
                while (mPos < mText.Length && char.IsWhiteSpace(mText[mPos])) mPos++;
            }

            private char Next()
            {
                SkipSpace();
                if (mPos >= mText.Length) throw new FormatException("unexpected end of JSON");
                return mText[mPos];
            }

            private void Expect(char c)
            {
                if (Next() != c) throw new FormatException("expected " + c + " at " + mPos);
                mPos++;
            }

            public object Value()
            {
                char c = Next();
                if (c == '{') {
                    var dict = new Dictionary<string, object>();
                    mPos++;
                    if (Next() == '}') { mPos++; return dict; }
                    while (true) {
                        if (Next() != '"') throw new FormatException("expected a key at " + mPos);
                        string key = String();
                        Expect(':');
                        dict[key] = Value();
                        if (Next() == ',') { mPos++; continue; }
                        Expect('}');
                        return dict;
                    }
                }
                if (c == '[') {
                    var list = new List<object>();
                    mPos++;
                    if (Next() == ']') { mPos++; return list; }
                    while (true) {
                        list.Add(Value());
                        if (Next() == ',') { mPos++; continue; }
                        Expect(']');
                        return list;
                    }
                }
                if (c == '"') return String();
                foreach (var word in new[] { "true", "false", "null" }) {
                    if (string.CompareOrdinal(mText, mPos, word, 0, word.Length) == 0) {
                        mPos += word.Length;
                        return word == "null" ? null : (object)(word == "true");
                    }
                }
                return Number();
            }

            private object Number()
            {
                int start = mPos;
                while (mPos < mText.Length && "+-0123456789.eE".IndexOf(mText[mPos]) >= 0) mPos++;
                string s = mText.Substring(start, mPos - start);
                long l;
                // A whole number written with an exponent, such as 1e3, fails the long parse and
                // comes back as the double 1000 in this stub; MiniJSON tries only long when the
                // text has no '.', so it gives 0 there.
                if (!mDoubles && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                    return l;
                double d;
                if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw new FormatException("bad number at " + start);
                return d;
            }

            private string String()
            {
                var sb = new StringBuilder();
                mPos++;
                while (mPos < mText.Length) {
                    char c = mText[mPos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (mPos >= mText.Length) break;
                    char e = mText[mPos++];
                    switch (e) {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (mPos + 4 > mText.Length) throw new FormatException("bad escape at " + mPos);
                            sb.Append((char)int.Parse(mText.Substring(mPos, 4), NumberStyles.HexNumber));
                            mPos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
                throw new FormatException("unterminated string");
            }
        }
    }
}
