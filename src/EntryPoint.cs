/*
 * Plugin entry point that sets up Serilog logging to Sentry and the host, initializes the view
 * session, then starts the payment module, which registers its subscriptions on a shared stack.
 * Dispose undoes these steps in reverse: it stops the module, disposes the subscriptions, shuts
 * down the view session and flushes the logger. Exceptions in each step are written to the host
 * log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Serilog;

namespace Plugin
{
	[UsedImplicitly]
	[PluginLicenseModuleId(21016318)]
	public sealed class EntryPoint : IFrontPlugin
	{
		/// <summary>
		/// A stack, so subscriptions are disposed in reverse order of registration.
		/// </summary>
		private readonly Stack<IDisposable> subscriptions;

		public EntryPoint()
		{
			subscriptions = new Stack<IDisposable>();

			// An exception here skips the remaining steps but is swallowed, so the plugin object
			// is still created.
			try
			{
				InitializeComponents();

				ViewSession.Initialize();

				NewPay.Main.Run(subscriptions);

				// Logged at Warning because Sentry turns only Warning and above into events; lower
				// levels become breadcrumbs.
				Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
					"iiko-fps",
					"0.4.23",
					"dev");
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}
		}

		private void InitializeComponents()
		{
			// The logger is built first so that later initialization can log through it.
			InitializeLogger();
			NewPay.PluginContext.Initialize();
		}

		private static void InitializeLogger()
		{
			Log.Logger = new LoggerConfiguration()
				.Enrich.WithProperty("ProjectName", "iiko-fps")
				.Enrich.WithProperty("SourceName", "plugin")
				.Enrich.WithProperty("ReleaseVersion", "0.4.23")
				.Enrich.WithProperty("ReleaseType", "dev")
				.WriteTo.Sentry(o =>
				{
					o.Dsn = "https://<SENTRY_PUBLIC_KEY>@sentry.example/38";
					o.SendDefaultPii = true;
					o.StackTraceMode = StackTraceMode.Enhanced;
					o.MaxBreadcrumbs = 300;
					o.Environment = "dev";
					o.Release = "0.4.23";
					o.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
					o.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
					o.DefaultTags.Add("ProjectName", "iiko-fps");
					o.DefaultTags.Add("SourceName", "plugin");
					o.DefaultTags.Add("ReleaseVersion", "0.4.23");
					o.DefaultTags.Add("ReleaseType", "dev");
					AddIikoTags(o);
				})
				.WriteTo.IikoSink()
				.CreateLogger();
		}

		/// <summary>
		/// Queries the host once when the logger is built, so these tags stay fixed for the
		/// logger's lifetime.
		/// </summary>
		private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
		{
			var terminal = PluginContext.Operations.GetHostTerminal();
			options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
			options.DefaultTags.Add("TerminalName", terminal.Name);

			var restaurant = PluginContext.Operations.GetHostRestaurant();
			options.DefaultTags.Add("CompanyName", restaurant.CompanyName);
			options.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
		}

		public void Dispose()
		{
			try
			{
				NewPay.Main.Stop();
			}
			catch (InvalidComObjectException)
			{
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			// Each Pop removes an entry even if its Dispose throws, so the loop always ends.
			while (subscriptions.Any())
			{
				try
				{
					subscriptions.Pop().Dispose();
				}
				catch (InvalidComObjectException)
				{
				}
				catch (Exception e)
				{
					PluginContext.Log.Error(e.Message, e);
				}
			}

			try
			{
				ViewSession.Shutdown();
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			// Flushed last so that errors logged during shutdown still reach the sinks.
			Log.CloseAndFlush();
			PluginContext.Log.Info("Plugin stopped.");
		}
	}
}
