// Plain stand-ins for NewPay and Awesome.Iiko.ViewSession: no payment and no view.
using System;
using System.Collections.Generic;
using System.Threading;
using Serilog;

namespace NewPay
{
	public static class PluginContext
	{
		public static string TerminalName { get; private set; }

		public static void Initialize()
		{
			TerminalName = Resto.Front.Api.PluginContext.Operations.GetHostTerminal().Name;
		}
	}

	public static class Main
	{
		private static CancellationTokenSource run;

		public static void Run(Stack<IDisposable> subscriptions)
		{
			run = new CancellationTokenSource();
			subscriptions.Push(run);
			Log.Information("Payment module started on {TerminalName}", PluginContext.TerminalName);
		}

		public static void Stop()
		{
			run.Cancel();
		}
	}
}

namespace Awesome.Iiko.ViewSession
{
	public static class ViewSession
	{
		public static bool IsOpen { get; private set; }

		public static void Initialize()
		{
			IsOpen = true;
		}

		public static void Shutdown()
		{
			IsOpen = false;
		}
	}
}
