/*
 * Runs EntryPoint against the stub host: the constructor captures console output in a StringWriter
 * and builds a Host, which becomes PluginContext's Log and Operations, so log lines can be read
 * back. One test follows start and dispose, and the other clears Operations so that start fails.
 */
using System;
using System.IO;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin;
using Resto.Front.Api;
using Sentry;
using Xunit;

public class EntryPointTests
{
	private readonly StringWriter hostLog = new StringWriter();

	public EntryPointTests()
	{
		Console.SetOut(hostLog);
		new Host("Cash 1", "Cafe");
	}

	[Fact]
	public void StartsAndStops()
	{
		var plugin = new EntryPoint();
		Assert.Contains("WARN Start project:\"iiko-fps\", version:\"0.4.23\", env:\"dev\"", hostLog.ToString());
		Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
		var breadcrumbs = Enumerable.Empty<Breadcrumb>();
		SentrySdk.ConfigureScope(s => breadcrumbs = s.Breadcrumbs);
		Assert.Contains(breadcrumbs, b => b.Message.StartsWith("Payment"));
		Assert.True(ViewSession.IsOpen);
		plugin.Dispose();
		Assert.False(ViewSession.IsOpen);
		Assert.EndsWith("INFO Plugin stopped.\n", hostLog.ToString());
	}

	[Fact]
	public void StartFailureIsLogged()
	{
		PluginContext.Operations = null;
		new EntryPoint();
		// xUnit makes a fresh instance for each test, so StartsWith shows the error was the first
		// thing this test logged.
		Assert.StartsWith("ERROR ", hostLog.ToString());
	}
}
