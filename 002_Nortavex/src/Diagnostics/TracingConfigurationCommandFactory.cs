using System;
using System.Xml.Linq;

namespace Nortavex.Diagnostics
{
    /// <summary>
    /// Factory for creation of <see cref="TracingConfigurationCommand"/>
    /// </summary>
    public class TracingConfigurationCommandFactory
    {
        /// <summary>
        /// Creates diagnostic queue commands from a text parameter. The parameter is an XML string
        /// that contains information about the desired command.
        /// </summary>
        /// <param name="s">Serialized command</param>
        /// <returns>Concrete implementation of TracingConfigurationCommand</returns>
        public static TracingConfigurationCommand Parse(string s)
        {
            XElement e = XElement.Parse(s);
            // Names are matched exactly and case-sensitively. An unknown name still produces a
            // base command, not an error.
            if (e.Name != "command")
            {
                throw new ArgumentException(string.Format("Cannot create a tracing configuration command from the string [{0}]. Expecting root element <command>", s));
            }
            else if (e.Attribute("name") == null)
            {
                throw new ArgumentException(string.Format("Cannot create a tracing configuration command from the string [{0}]. Expecting attribute @name", s));
            }

            string name = e.Attribute("name").Value;
            TracingConfigurationCommand command = null;
            if (name == "setTraceSwitch")
            {
                command = new TracingConfigurationSetSwitchCommand(e);
            }
            else if (name == "getLogList")
            {
                command = new TracingConfigurationGetLogListCommand(e);
            }
            else if (name == "getLogs")
            {
                command = new TracingConfigurationGetCommand(e);
            }
            else
            {
                // Unrecognised command names are kept as plain commands holding only their id and
                // name.
                command = new TracingConfigurationCommand(e);
            }

            return command;
        }
    }
}
