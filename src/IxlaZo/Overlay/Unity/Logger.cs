/*
 * Logger passes messages to the Unity log only after Toggle(true), and Toggle also shows or hides
 * Console. UnityConsoleRedirector installs a TextWriter as System.Console's output. That writer
 * buffers text and sends each completed line to Debug.Log.
 */
using IxlaZo.Overlay;
using JetBrains.Annotations;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    [UsedImplicitly]
    public class Logger : ILogger
    {
        /// <summary>
        /// Stays false until Toggle(true), so Log drops every message by default.
        /// </summary>
        private bool _enabled;

        public void Toggle(bool enabled)
        {
            _enabled = enabled;
            if (_enabled)
            {
                Console.Display();
            }
            else
            {
                Console.Hide();
            }
        }

        public void Log(string logMessage)
        {
            if (!_enabled)
            {
                return;
            }
            Debug.Log("EVDEZO --> " + logMessage);
        }
    }

    public static class UnityConsoleRedirector
    {
        private class UnityTextWriter : System.IO.TextWriter
        {
            /// <summary>
            /// Collects text up to a line end and is cleared after each flush.
            /// </summary>
            private readonly System.Text.StringBuilder _buffer = new System.Text.StringBuilder();
            public override void Flush()
            {
                Debug.Log(_buffer.ToString());
                _buffer.Length = 0;

            }
            public override void Write(string value)
            {
                _buffer.Append(value);

                // Flushes only when the written string ends in a newline. A string like "a\nb"
                // stays buffered, newline included, until a later write ends a line; null or empty
                // strings never flush.
                if (string.IsNullOrEmpty(value) || value[value.Length - 1] != '\n') return;
                
                Flush();
            }
            public override void Write(char value)
            {
                _buffer.Append(value);
                
                if (value == '\n')
                {
                    Flush();
                }
            }

            /// <summary>
            /// Char-array writes go through Write(string), so they follow the same line-end rule.
            /// </summary>
            public override void Write(char[] value, int index, int count)
            {
                Write(new string(value, index, count));
            }

            public override System.Text.Encoding Encoding => System.Text.Encoding.Default;

        }

        public static void Redirect() 
        {
            // Replaces System.Console's output for the whole process, so later Console writes
            // reach Debug.Log.
            System.Console.SetOut(new UnityTextWriter());
        }
    }
}
