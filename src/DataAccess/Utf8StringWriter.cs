using System.IO;
using System.Text;

// Writing UTF-8 via StringWriter fails if StringWriter doesn't overwrite the encoding.
// http://msdn.microsoft.com/en-us/library/system.io.stringwriter.encoding.aspx
// The remarks section of that site claims that Encoding.UTF8 cannot be written:
// This property returns an Encoding object that specifies Unicode UTF-8 encoding. 
// Because UTF-8 encoding cannot be used when writing a string property, the XML writer creates an exception. 
// Therefore, StringWriter by design returns an Encoding.UTF8 object whose GetPreamble method returns an empty string.
// This workaround doesn't help when writing XML documents.
// As seen e.g. at http://archive.msdn.microsoft.com/mag/Forum/thread/4fada294-9b8b-4ebf-b40b-69f869d9e2b6
// and http://stackoverflow.com/questions/1036998/encoding-issue-with-stringwriter-utf-16
// StringWriter outputs UTF-16 because its string is in fact UTF-16, and it declares that encoding.
// This class is a workaround posted in both linked forums and returning the right UTF-8 encoding.

namespace AdministrationTool.DataAccess
{
    /// <summary>
    /// Reporting UTF-8 makes an XML writer over this writer declare encoding="utf-8" instead of
    /// "utf-16". The buffered text is still an ordinary .NET string.
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
