/*
 * Adds an XML layer on top of a text configuration handler. Reading fetches the text and parses it
 * into a document; writing serializes a document to text and hands it down. Both return false on
 * any failure and log parse or serialize errors as warnings.
 */
using System;
using System.IO;
using System.Xml;
using SolneDor.Base;

namespace AdministrationTool.DataAccess
{
    public class XmlConfigurationHandler : IXmlConfigurationHandler
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(XmlConfigurationHandler));

        private readonly ITextConfigurationHandler _textHandler;

        public XmlConfigurationHandler(ITextConfigurationHandler textHandler)
        {
            _textHandler = textHandler;
        }

        public Boolean ReadConfig(out XmlDataDocument configuration)
        {
            // The out document is never null, so callers must check the return value rather than
            // the document.
            configuration = new XmlDataDocument();
            Boolean result = _textHandler.ReadConfig(out String textConfig);

            if (result)
            {
                try
                {
                    TextReader tr = new StringReader(textConfig);
                    configuration.Load(tr);
                }
                catch (Exception ex)
                {
                    Log.Warn("ReadConfig", ex.GetType().Name + " reading configuration: " + ex.Message);
                    result = false;
                }
            }

            return result;
        }

        public Boolean WriteConfig(XmlDataDocument configuration)
        {
            Boolean result = false;
            String textConfig = String.Empty;

            try
            {
                // Utf8StringWriter makes the saved XML declaration say utf-8 instead of the utf-16
                // that a plain StringWriter reports.
                TextWriter tw = new Utf8StringWriter();
                configuration.Save(tw);
                textConfig = tw.ToString();
                result = true;
            }
            catch (Exception ex)
            {
                Log.Warn("WriteConfig", ex.GetType().Name + " writing configuration: " + ex.Message);
            }

            // The text handler is called only after serialization succeeded, so a failed Save
            // leaves the stored file untouched.
            if (result)
            {
                result = _textHandler.WriteConfig(textConfig);
            }

            return result;
        }
    }
}
