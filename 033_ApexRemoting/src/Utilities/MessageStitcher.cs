/*
 * Rebuilds STX/ETX-framed messages from arriving chunks. Resp carries a partial message between
 * calls, so the caller must pass the same builder each time. onProcessed receives each complete
 * message, or an error text when the framing cannot be matched. Text left after an ETX is
 * processed recursively, so one chunk can yield several messages.
 */
using System;
using System.Linq;
using System.Text;

namespace Apex.Remoting.Utilities
{
    internal class MessageStitcher
    {
        public static void ProcessMessage(string s, StringBuilder resp, Action<string> onProcessed)
        {
            // Only the first STX and the first ETX are looked at; later ones are reached through
            // the recursion.
            int stxidx = s.IndexOf(SpecialChar.Stx);

            int etxidx = s.IndexOf(SpecialChar.Etx);

            if (stxidx == 0) // String starts with STX
            {
                if (etxidx == s.Length - 1) // 02 `Message` 03
                {
                    // Example: "\x02AB\x03" gives "AB", and any earlier partial in resp is
                    // discarded.
                    s = s.Substring(1, s.Length - 2);

                    onProcessed(s);
                    resp.Length = 0;
                }
                else if (etxidx == -1) // 02 `Message`
                {

                    resp.Length = 0;
                    // Starts a new partial and drops any unfinished one; "\x02AB" leaves "AB" in
                    // resp.
                    resp.Append(s.Substring(1, s.Length - 1));
                }
                else // 02 `Message 03 . . .`
                {
                    // Example: "\x02AB\x03\x02CD" emits "AB", then the recursion on "\x02CD"
                    // buffers "CD".
                    onProcessed(s.Substring(1, etxidx - 1));
                    resp.Length = 0;
                    s = s.Substring(etxidx + 1);

                    ProcessMessage(s, resp, onProcessed);
                }
            }
            else if (stxidx == -1) // String does not contain STX
            {
                if (etxidx == s.Length - 1) //  `Message` 03
                {
                    // Completes the buffered partial: with resp "AB" and s "CD\x03", the callback
                    // gets "ABCD".
                    resp.Append(s.Substring(0, s.Length - 1)); // Message
                    onProcessed(resp.ToString());
                    resp.Length = 0;
                }
                else if (etxidx == -1) //  `Message`
                {
                    resp.Append(s);
                }
                else // `Mess 03 age` 
                {
                    // Resp is left unchanged and the rest of the chunk is dropped.
                    onProcessed("- Communication error: Data loss!");
                }
            }
            else // String contains STX
            {
                if (stxidx > etxidx) // `Mess 03 age 02 `
                {
                    if (etxidx == -1) // ... 02 . . 03 
                    {
                        onProcessed("- Communication error: Data loss!");
                    }
                    else
                    {
                        // Example: resp "AB" and s "C\x03\x02D" emit "ABC", then the recursion
                        // buffers "D".
                        resp.Append(s.Substring(0, etxidx));
                        onProcessed(resp.ToString());
                        resp.Length = 0;

                        s = s.Substring(etxidx + 1);
                        ProcessMessage(s, resp, onProcessed);
                    }
                }
                else // (stxidx != -1 && stxidx < etxidx)
                {
                    //                   |
                    // 0005012354200611080140044941048214  <--- cartridge catalog
                    // There is no known format to this message.
                    if (4 == stxidx)
                    {
                        if (11 == etxidx)
                        {
                            // For a 12-character string with ETX last, this keeps indices 5 to 10.
                            // When STX is at 4 but ETX is elsewhere, nothing is emitted and resp
                            // is untouched.
                            s = s.Substring(5, s.Length - 2 - 4);
                            onProcessed(s);
                            resp.Length = 0;
                        }
                    }
                    else
                    {
                        // 02 `Message 03 age` 03 
                        onProcessed("- Communication error: Data loss!");
                    }
                }
            }
        }
    }
}
