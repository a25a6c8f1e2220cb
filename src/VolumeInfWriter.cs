/*
 * Appends one line of text to a file after rejecting null arguments, before any file access.
 */
using System;
using System.IO;

namespace AdministrationTool
{
    public class VolumeInfWriter
    {
        public void Write(string path, string content)
        {
            if (path == null)
            {
                throw new ArgumentNullException(
                    nameof(path));
            }

            if (content == null)
            {
                throw new ArgumentNullException(
                    nameof(content));
            }

            // AppendAllLines creates the file if it is absent and adds a line terminator after the
            // content.
            File.AppendAllLines(path, new[] { content });
        }
    }
}
