/*
 * Exercises the core library with xUnit facts covering the static container, placeholder messages,
 * date intervals, debouncing, tracing, log files, listeners, counters and small helpers. Recorder
 * captures TraceEvent calls as "type:id:message" strings so assertions can check both their order
 * and their text. Several facts touch process-wide state, such as ContainerFactory registrations,
 * the TraceManager portal and trace directory, an environment variable and an OS counter category.
 * Those facts therefore depend on what earlier runs or other facts left behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nortavex;
using Nortavex.Diagnostics;
using Nortavex.Diagnostics.Extensions;
using Nortavex.ObjectModel;
using Nortavex.Utils;
using Xunit;

public class CoreTests
{
    interface IGreeter { string Greet(); }
    class Greeter : IGreeter { public string Greet() { return "hello"; } }

    [Fact]
    public void ContainerResolvesRegisteredTypes()
    {
        // Registrations are keyed by name. The string factory resolves "named" through its
        // container argument c, so resolving "greeting" yields the greeter's "hello" plus "!".
        ContainerFactory.Register<Greeter, IGreeter>("named");
        ContainerFactory.Register<string>(c => c.GetItem<IGreeter>("named").Greet() + "!", "greeting");
        Assert.Equal("hello", ContainerFactory.GetItem<IGreeter>("named").Greet());
        Assert.Equal("hello!", ContainerFactory.GetItem<string>("greeting"));
    }

    [Fact]
    public void MessagesRenderPlaceholders()
    {
        // Placeholders look like [{name}] or [{name:format}]. The brackets and braces vanish on
        // rendering, and "0.00" formats the decimal in the current culture, which is why the
        // expectation builds the same text from 3.5m.
        var message = new LocalizableMessage("Order", "Order [{id}] for [{amount:0.00}]");
        message.SetId("id", 42);
        message.SetDecimal("amount", 3.5m);
        Assert.Equal("Order 42 for " + 3.5m.ToString("0.00"), message.GetDefaultMessage());

        // Traced: [{inner}] renders the nested message in full, and [{missing}] has no value so it
        // stays as literal text. [{id:name}] renders the ItemUniqueId as 7, and the empty [{}]
        // renders as nothing.
        var outer = new LocalizableMessage(null, "[{inner}] [{missing}] [{id:name}][{}]");
        outer.SetLocalizableMessage("inner", message);
        outer.SetUniqueId("id", new ItemUniqueId(7));
        Assert.Equal("Order 42 for " + 3.5m.ToString("0.00") + " [{missing}] 7", outer.GetDefaultMessage());

        // The exception's Message is expected to equal its message's default rendering.
        var ex = new LocalizableException(message);
        Assert.Equal(message.GetDefaultMessage(), ex.Message);

        var value = new TranslationValue();
        value.AddTranslation(1, "Auftrag");
        Assert.Equal("Auftrag", value.GetTranslation(1));
    }

    [Fact]
    public void IntervalsIntersectAndContain()
    {
        var day = new DateTime(2026, 12, 24);
        // a covers days 0 to 10 and b covers days 5 to 20 from day, so their intersection is days
        // 5 to 10. a contains days 1 to 2 but not b, which runs past a's end; intervals are
        // compared through ToString.
        var a = new DateTimeInterval(day, day.AddDays(10));
        var b = new DateTimeInterval(day.AddDays(5), day.AddDays(20));
        Assert.Equal(new DateTimeInterval(day.AddDays(5), day.AddDays(10)).ToString(), a.GetIntersection(b).ToString());
        Assert.True(a.Contains(new DateTimeInterval(day.AddDays(1), day.AddDays(2))));
        Assert.False(a.Contains(b));

        // A null end leaves the interval open, so a point five years later still lies inside it.
        var open = new UnboundedDateTimeInterval(day, null);
        Assert.True(open.Contains(day.AddYears(5), IncludeEndPoints.Both));
        // An interval open to the past ending at day+3 and one open to the future starting at day
        // overlap between day and day+3. Their symmetric difference is the two outer pieces,
        // everything before day and everything after day+3, hence 2.
        Assert.Equal(2, new UnboundedDateTimeInterval(null, day.AddDays(3)).GetSymmetricDifference(new UnboundedDateTimeInterval(day, null)).Count());
        Assert.Equal(TimeSpan.FromHours(2), new TimeInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(10)).TotalDuration);
        Assert.Equal(new DateTime(2026, 12, 31), day.LastDayOfMonth());
        // Month 6 lies inside a period running from a March to the following March.
        Assert.True(MonthHelper.IsMonthInPeriod(6, new DateTime(2024, 3, 15), new DateTime(2025, 3, 10)));
        // With the start after the end, the count of work days is expected to be 0 rather than
        // negative.
        Assert.Equal(0, DateTimeExtensions.GetNumberOfWorkDays(day.AddDays(10), day));
    }

    [Fact]
    public async Task DebouncerRunsOnceAfterABurst()
    {
        var runs = 0;
        // Five Execute calls in quick succession must lead to exactly one run of the second
        // delegate within the 1500 ms wait. Interlocked guards the counter because that run may
        // happen on another thread.
        var runner = new DebouncedTaskRunner(100, 2000);
        for (var i = 0; i < 5; i++)
        {
            runner.Execute(() => Task.CompletedTask, () => { Interlocked.Increment(ref runs); return Task.CompletedTask; });
        }
        await Task.Delay(1500);
        Assert.Equal(1, runs);
    }

    class Recorder : TraceListener
    {
        public readonly List<string> Messages = new List<string>();
        public override void Write(string message) { }
        public override void WriteLine(string message) { }
        /// <summary>
        /// Only the TraceEvent overloads record anything. Text a source sends through Write or
        /// WriteLine never reaches Messages.
        /// </summary>
        public override void TraceEvent(TraceEventCache cache, string source, TraceEventType type, int id, string message) { Messages.Add(type + ":" + id + ":" + message); }
        public override void TraceEvent(TraceEventCache cache, string source, TraceEventType type, int id, string format, params object[] args) { Messages.Add(type + ":" + id + ":" + string.Format(format, args)); }
    }

    [Fact]
    public void TracingWritesLevelsAndExecutionTime()
    {
        var source = new TraceSource("CoreTests", SourceLevels.Verbose);
        var recorder = new Recorder();
        source.Listeners.Add(recorder);
        // Warning1 is expected to emit a Warning event with id 1 and the formatted text, giving
        // "Warning:1:careful 1".
        source.Warning1("careful {0}", 1);
        source.Error1(new InvalidOperationException("boom"), "failed");
        // TraceExecutionTime returns the delegate's result, here 5. It also writes an XML fragment
        // without a declaration that holds the description, the calling member's name and the
        // elapsed time.
        var result = source.TraceExecutionTime(() => 5, new LogContextInfo("billing run"));

        Assert.Equal(5, result);
        Assert.Equal("Warning:1:careful 1", recorder.Messages[0]);
        Assert.Contains("Exception message: boom", recorder.Messages[1]);
        var timing = recorder.Messages[2];
        Assert.Contains("<Description>billing run</Description>", timing);
        Assert.Contains("<MemberName>TracingWritesLevelsAndExecutionTime</MemberName>", timing);
        Assert.Matches("<Elapsed>[0-9:.]+</Elapsed>", timing);
        Assert.DoesNotContain("<?xml", timing);

        // At Information level no timing entry is written, so the count stays at 3. Back at All,
        // the timing entry reappears as the fourth message.
        source.Switch.Level = SourceLevels.Information;
        source.TraceExecutionTime(() => { }, new LogContextInfo("quiet"));
        Assert.Equal(3, recorder.Messages.Count);
        source.Switch.Level = SourceLevels.All;
        source.TraceExecutionTime(() => { }, new LogContextInfo("all"));
        Assert.Contains("<Description>all</Description>", recorder.Messages[3]);
        // With true, the cut includes a three-dot suffix within the limit of 6, giving "abc...";
        // with false, the text is simply cut to 6 characters.
        Assert.Equal("abc...", "abcdefgh".TruncateTo(6, true));
        Assert.Equal("abcdef", "abcdefgh".TruncateTo(6, false));
    }

    [Fact]
    public void TraceManagerManagesSwitchesAndLogs()
    {
        var startup = AppDomain.CurrentDomain.BaseDirectory;
        // The portal is registered first; the trace directory used below is read from TraceManager
        // only afterwards.
        TraceManager.RegisterPortal("portal-1", startup);
        TraceManager.SetSwitch("Billing", TraceLevel.Verbose);
        // GetSwitches reports levels by name, so the Verbose switch reads back as "Verbose". It is
        // then lowered to Warning.
        Assert.Equal("Verbose", TraceManager.GetSwitches()["Billing"]);
        TraceManager.SetSwitch("Billing", TraceLevel.Warning);

        Directory.CreateDirectory(TraceManager.TraceDirectory);
        // Emptying the directory keeps the count and size checks independent of files left by
        // earlier runs.
        foreach (var f in Directory.GetFiles(TraceManager.TraceDirectory)) File.Delete(f);
        File.WriteAllText(Path.Combine(TraceManager.TraceDirectory, "24.12.2026_0001.log"), "line one");
        var from = DateTime.UtcNow.AddHours(-1);
        var to = DateTime.UtcNow.AddHours(1);
        // The file was just written, so its write time falls inside the one-hour window on either
        // side. "line one" is 8 bytes in UTF-8, the default encoding of File.WriteAllText, which
        // is the expected size.
        Assert.Equal(1, TraceManager.GetNumberOfLogFiles(from, to));
        Assert.Equal(8, TraceManager.GetSizeOfLogFiles(from, to));

        var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(target);
        // The compressed logs for the window are unpacked into a fresh folder and must give back
        // the original file name and content.
        TraceManager.DecompressLogs(target, TraceManager.GetCompressedLogs(from, to));
        Assert.Equal("line one", File.ReadAllText(Path.Combine(target, "24.12.2026_0001.log")));
        // Back-dating the file checks that the extended info prints its write time as time
        // followed by year/month/day, within a range that starts before it.
        File.SetLastWriteTimeUtc(Path.Combine(TraceManager.TraceDirectory, "24.12.2026_0001.log"), new DateTime(2020, 1, 2, 13, 5, 0, DateTimeKind.Utc));
        Assert.Contains("13:05:00 2020/01/02", TraceManager.GetExtendedLogsInfo(new DateTime(2020, 1, 1), to));
    }

    [Fact]
    public void TracingCommandsRoundTripAsXml()
    {
        // ToString gives the command as XML, and Parse restores the same switch name, level and
        // CommandId. An unknown root element name is refused with ArgumentException.
        var command = new TracingConfigurationSetSwitchCommand("Billing", TraceLevel.Error);
        var parsed = (TracingConfigurationSetSwitchCommand)TracingConfigurationCommandFactory.Parse(command.ToString());
        Assert.Equal("Billing", parsed.SwitchName);
        Assert.Equal(TraceLevel.Error, parsed.SwitchLevel);
        Assert.Equal(command.CommandId, parsed.CommandId);
        Assert.Throws<ArgumentException>(() => TracingConfigurationCommandFactory.Parse("<other name='x'/>"));
    }

    [Fact]
    public void PortalListenerBuffersEvents()
    {
        var source = new TraceSource("PortalTests", SourceLevels.All);
        var listener = new PortalEventTraceListener();
        source.Listeners.Add(listener);
        // This first call drains anything already buffered, so the checks below see only this
        // test's events.
        listener.GetMessageBuffer();
        source.TraceEvent(TraceEventType.Error, 1, "stored {0}", 1);
        var buffer = listener.GetMessageBuffer();
        Assert.Equal("stored 1", buffer.Single().m_Message);
        // Once taken, the buffer is gone and the next call returns null rather than an empty list.
        // PutBackMessageBuffer restores it.
        Assert.Null(listener.GetMessageBuffer());
        listener.PutBackMessageBuffer(buffer);
        Assert.Single(listener.GetMessageBuffer());
        // Twenty Information events and one Error are traced. A new listener instance then sees 22
        // messages, the one put back plus these 21, so the buffer is shared among instances and
        // that call drains it.
        for (var i = 0; i <= 20; i++) source.TraceEvent(i < 20 ? TraceEventType.Information : TraceEventType.Error, 2, "fills");
        Assert.Equal(22, new PortalEventTraceListener().GetMessageBuffer().Count);
        source.TraceEvent(TraceEventType.Error, 2, "after drain");
        Assert.Equal("after drain", listener.GetMessageBuffer().Single().m_Message);
    }

    [Fact]
    public void EventLogListenerWritesToTheNamedLog()
    {
        // Mono keeps the event log in a folder; the test points it at a temporary one.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "nortavex-eventlog"));
        var source = new TraceSource("EventLogTests", SourceLevels.All);
        // The init string names the log and the event source as semicolon-separated key=value
        // pairs. The entry is then found by source and checked by its unique text and its Error
        // type.
        source.Listeners.Add(new WindowsEventTraceListener("Log=Application;Source=Billing"));
        var text = "payment failed " + Guid.NewGuid();
        source.TraceEvent(TraceEventType.Error, 3, text);
        var entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Last(e => e.Source == "Billing");
        Assert.Contains(text, entry.Message);
        Assert.Equal(EventLogEntryType.Error, entry.EntryType);
    }

    [Fact]
    public void PerformanceCountersOfAnInstalledCategoryAreUpdated()
    {
        const string category = "Nortavex Tests";
        // The category is created only when absent, since PerformanceCounterCategory.Create throws
        // for an existing one.
        if (!PerformanceCounterCategory.Exists(category))
        {
            var counters = new CounterCreationDataCollection { new CounterCreationData("Payments", "", PerformanceCounterType.NumberOfItems64) };
            PerformanceCounterCategory.Create(category, "", PerformanceCounterCategoryType.MultiInstance, counters);
        }
        IPerformanceCounters performance = new PerformanceCounters(category, "portal-1");
        // Increment returns the new value, so after setting 10 it gives 11. An unknown counter
        // name gives 0 rather than an exception.
        performance.Set("Payments", 10);
        Assert.Equal(11, performance.Increment("Payments"));
        Assert.Equal(0, performance.Increment("Unknown"));
    }

    enum Color { Red, Green }

    [Fact]
    public async Task SmallHelpersWork()
    {
        // OnlyOneIsTrue requires exactly one true value, while AtMostOneIsTrue fails as soon as
        // two are true.
        Assert.True(BooleanHelper.OnlyOneIsTrue(false, true, false));
        Assert.False(BooleanHelper.AtMostOneIsTrue(true, true));
        Assert.Equal(Color.Green, "Green".Parse<Color>());
        // IsEmpty is expected to treat a null array as empty instead of throwing.
        Assert.True(((int[])null).IsEmpty());
        // Non-ASCII text must survive the trip into a stream and back, which checks the encoding
        // on both sides.
        Assert.Equal("grüezi", await "grüezi".GetStream().ReadAllTextAsync());
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "text");
        Assert.Equal("text", await FileExtensions.ReadAllTextAsync(file));
        Assert.True(ImageHelper.IsImageFileExtension(".png"));
        // Percent is a fraction, so 1 of 2 gives 0.5, hence the factor 100.
        Assert.Equal(50, new ProgressEventArgs(1, 2, "half").Percent * 100);
    }
}
