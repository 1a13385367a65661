// A plain stand-in for iikoFront and its plugin API: Host loads the plugin and logs to the console.
// It checks and grants no licence.
using System;
using System.Linq;
using System.Reflection;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api
{
	public interface IFrontPlugin : IDisposable
	{
	}

	public static class PluginContext
	{
		public static Host Log;
		public static Host Operations;
	}

	public sealed class Host : ITerminal, IRestaurant
	{
		public Host(string terminalName, string companyName)
		{
			Name = terminalName;
			CompanyName = companyName;
			PluginContext.Log = this;
			PluginContext.Operations = this;
		}

		public Guid Id { get; } = Guid.NewGuid();
		public string Name { get; }
		public string CompanyName { get; }
		public Guid DepartmentId { get; } = Guid.NewGuid();

		public ITerminal GetHostTerminal() => this;
		public IRestaurant GetHostRestaurant() => this;

		public void Info(string message) => Console.WriteLine("INFO " + message);
		public void Warn(string message) => Console.WriteLine("WARN " + message);
		public void Error(string message, Exception e) => Console.WriteLine("ERROR " + message + " " + e);

		public static void Main(string[] args)
		{
			new Host(args[1], args[2]);
			var type = Assembly.LoadFrom(args[0]).GetTypes().Single(t => typeof(IFrontPlugin).IsAssignableFrom(t));
			using ((IFrontPlugin)Activator.CreateInstance(type))
			{
				Console.ReadLine();
			}
		}
	}
}

namespace Resto.Front.Api.Data.Organization
{
	public interface ITerminal
	{
		Guid Id { get; }
		string Name { get; }
	}

	public interface IRestaurant
	{
		string CompanyName { get; }
		Guid DepartmentId { get; }
	}
}

namespace Resto.Front.Api.Attributes
{
	public sealed class PluginLicenseModuleIdAttribute : Attribute
	{
		public PluginLicenseModuleIdAttribute(int moduleId)
		{
		}
	}
}

namespace Resto.Front.Api.Attributes.JetBrains
{
	public sealed class UsedImplicitlyAttribute : Attribute
	{
	}
}
