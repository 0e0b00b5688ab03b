using System;
using System.Diagnostics;
using System.Xml.Linq;

namespace Nortavex.Diagnostics
{
    /// <summary>
    /// Base abstraction for commands used in the <see cref="TracingConfigurationQueue"/> queue
    /// </summary>
    public class TracingConfigurationCommand
    {
        /// <summary>
        /// Command ID
        /// </summary>
        protected Guid m_Id;

        /// <summary>
        /// Command name
        /// </summary>
        protected string m_Name;

        /// <summary>
        /// Command ID accessor
        /// </summary>
        public Guid CommandId
        {
            get { return m_Id; }
        }

        /// <summary>
        /// Command name accessor
        /// </summary>
        public string CommandName
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Constructor. Ensures each command created gets its unique ID.
        /// </summary>
        /// <param name="name">Command name</param>
        public TracingConfigurationCommand(string name)
        {
            m_Id = Guid.NewGuid();
            m_Name = name;
        }

        /// <summary>
        /// Internal constructor for complex creational patterns.
        /// </summary>
        /// <param name="e">XML representation</param>
        internal TracingConfigurationCommand(XElement e)
        {
            // Throws if the id or name attribute is missing or if id is not a valid GUID.
            m_Id = new Guid(e.Attribute("id").Value);
            m_Name = e.Attribute("name").Value;
        }

        /// <summary>
        /// Override to add additional parameters for subclasses
        /// </summary>
        /// <param name="eCommand">XML DOM node to change</param>
        protected virtual void AddParametersToXml(XElement eCommand) { }

        /// <summary>
        /// XML representation of the command
        /// </summary>
        /// <returns>Serialized string</returns>
        public override string ToString()
        {
            XElement eCommand = new XElement("command");
            eCommand.Add(new XAttribute("id", m_Id));
            eCommand.Add(new XAttribute("name", m_Name));
            AddParametersToXml(eCommand);
            return eCommand.ToString();
        }
    }

    /// <summary>
    /// Concrete implementation of the diagnostics queue command to change a tracing switch
    /// </summary>
    public class TracingConfigurationSetSwitchCommand : TracingConfigurationCommand
    {
        /// <summary>
        /// Name of the switch
        /// </summary>
        private string m_SwitchName;

        /// <summary>
        /// Switch level
        /// </summary>
        private TraceLevel m_SwitchLevel;

        /// <summary>
        /// Switch name accessor
        /// </summary>
        public string SwitchName
        {
            get { return m_SwitchName; }
        }

        /// <summary>
        /// Switch level accessor
        /// </summary>
        public TraceLevel SwitchLevel
        {
            get { return m_SwitchLevel; }
        }

        /// <summary>
        /// Contsructor
        /// </summary>
        /// <param name="switchName">Switch name</param>
        /// <param name="switchLevel">Switch level</param>
        public TracingConfigurationSetSwitchCommand(string switchName, TraceLevel switchLevel)
            : base("setTraceSwitch")
        {
            m_SwitchName = switchName;
            m_SwitchLevel = switchLevel;
        }

        /// <summary>
        /// Constructor for complex creational patterns.
        /// </summary>
        /// <param name="e">XML representation</param>
        public TracingConfigurationSetSwitchCommand(XElement e)
            : base(e)
        {
            m_SwitchName = e.Element("name").Value;
            // Enum.Parse accepts the names written by AddParametersToXml and also numeric strings.
            // Unknown names throw.
            m_SwitchLevel = (TraceLevel)Enum.Parse(typeof(TraceLevel), e.Element("level").Value);
        }

        /// <summary>
        /// Computes the XML representation with additional parameters required for this type of command
        /// </summary>
        /// <param name="eCommand">XML DOM node to change</param>
        protected override void AddParametersToXml(XElement eCommand)
        {
            eCommand.Add(new XElement("name", m_SwitchName));
            // The TraceLevel value is written as its name, for example "Warning", which the
            // constructor above parses back.
            eCommand.Add(new XElement("level", m_SwitchLevel));
        }
    }

    /// <summary>
    /// Concrete implementation of the diagnostics queue command to retrieve logs
    /// </summary>
    public class TracingConfigurationGetCommand : TracingConfigurationCommand
    {
        /// <summary>
        /// Earliest time to include
        /// </summary>
        private DateTime m_StartTime;

        /// <summary>
        /// Latest time to include
        /// </summary>
        private DateTime m_EndTime;

        /// <summary>
        /// Start time accessor
        /// </summary>
        public DateTime StartTime
        {
            get { return m_StartTime; }
        }

        /// <summary>
        /// End time accessor
        /// </summary>
        public DateTime EndTime
        {
            get { return m_EndTime; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the command</param>
        /// <param name="startTime">Earliest time to include</param>
        /// <param name="endTime">Latest time to include</param>
        public TracingConfigurationGetCommand(string name, DateTime startTime, DateTime endTime)
            : base(name)
        {
            m_StartTime = startTime;
            m_EndTime = endTime;
        }

        /// <summary>
        /// Constructor for complex creational patterns.
        /// </summary>
        /// <param name="e">XML representation</param>
        public TracingConfigurationGetCommand(XElement e)
            : base(e)
        {
            // DateTime.Parse reads the trailing Z as UTC but returns the time converted to local
            // time, so a round trip keeps the same instant.
            m_StartTime = DateTime.Parse(e.Element("start").Value);
            m_EndTime = DateTime.Parse(e.Element("end").Value);
        }

        /// <summary>
        /// Computes the XML representation with additional parameters required for this type of command
        /// </summary>
        /// <param name="eCommand">XML DOM node to change</param>
        protected override void AddParametersToXml(XElement eCommand)
        {
            // Times are stored in UTC to whole seconds, so any fraction of a second is lost.
            eCommand.Add(new XElement("start", m_StartTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ")));
            eCommand.Add(new XElement("end", m_EndTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ")));
        }
    }

    /// <summary>
    /// Command named "getLogList" that also carries the listener name.
    /// </summary>
    public class TracingConfigurationGetLogListCommand : TracingConfigurationGetCommand
    {
        /// <summary>
        /// Listener name
        /// </summary>
        private string m_ListenerName;

        /// <summary>
        /// Listener name
        /// </summary>
        public string ListenerName
        {
            get { return m_ListenerName; }
        }

        public TracingConfigurationGetLogListCommand(string listenerName, DateTime startTime, DateTime endTime)
            : base("getLogList", startTime, endTime)
        {
            m_ListenerName = listenerName;
        }

        /// <summary>
        /// Constructor for complex creational patterns.
        /// </summary>
        /// <param name="e">XML representation</param>
        public TracingConfigurationGetLogListCommand(XElement e)
            : base(e)
        {
            m_ListenerName = e.Element("listener").Value;
        }

        /// <summary>
        /// Computes the XML representation with additional parameters required for this type of command
        /// </summary>
        /// <param name="eCommand">XML DOM node to change</param>
        protected override void AddParametersToXml(XElement eCommand)
        {
            // Keeps the start and end elements written by the base class.
            base.AddParametersToXml(eCommand);
            eCommand.Add(new XElement("listener", m_ListenerName));
        }
    }
}
