// A small replacement for Sentry.Serilog, which is not served: a sink handing on to the Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
	public class SentrySerilogOptions : SentryOptions
	{
		/// <summary>
		/// Unset levels default to Verbose here, so every event is captured unless set;
		/// Sentry.Serilog defaults to Information for breadcrumbs and Error for events.
		/// </summary>
		public LogEventLevel MinimumBreadcrumbLevel { get; set; }
		public LogEventLevel MinimumEventLevel { get; set; }
	}

	internal sealed class SentrySink : ILogEventSink, IDisposable
	{
		private readonly SentrySerilogOptions options;
		private readonly IDisposable sdk;

		public SentrySink(SentrySerilogOptions options)
		{
			this.options = options;
			sdk = SentrySdk.Init(options);
		}

		public void Emit(LogEvent logEvent)
		{
			// Sentry's levels are Serilog's less one, its breadcrumbs' less two.
			var level = Math.Max(0, (int)logEvent.Level - 1);
			if (logEvent.Level >= options.MinimumEventLevel)
			{
				SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
				{
					Message = logEvent.RenderMessage(),
					Level = (SentryLevel)level
				});
			}
			else if (logEvent.Level >= options.MinimumBreadcrumbLevel)
			{
				SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)(level - 1));
			}
		}

		public void Dispose()
		{
			sdk.Dispose();
		}
	}
}

namespace Serilog
{
	public static class SentrySinkExtensions
	{
		public static LoggerConfiguration Sentry(this LoggerSinkConfiguration configuration,
			Action<SentrySerilogOptions> configure)
		{
			var options = new SentrySerilogOptions();
			configure(options);
			return configuration.Sink(new SentrySink(options));
		}
	}
}
