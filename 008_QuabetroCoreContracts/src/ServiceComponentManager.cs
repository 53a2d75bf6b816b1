/*
 * Collects the files that make up a named service install, either loaded from the calling
 * assembly's embedded resources or given as bytes. Add keeps file names unique and allows at most
 * one service component. Enumeration requires exactly one service component.
 */
namespace Quabetro.Core.Contracts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;

	using Quabetro.Infrastructure;

	public class ServiceComponentManager : IEnumerable<ServiceComponent>
	{
		private readonly string _serviceName;
		private readonly List<ServiceComponent> _serviceComponents = new List<ServiceComponent>(); 
		
		public ServiceComponentManager(string serviceName)
		{
			_serviceName = serviceName;
		}

		public string ServiceName
		{
			get { return _serviceName; }
		}

		public void Add(string file, bool isService)
		{
			// GetCallingAssembly gives the assembly that called this method. The first resource
			// name ending with the file name is read, and First throws if none matches.
			var assembly = Assembly.GetCallingAssembly();
			var allRes = Assembly.GetCallingAssembly().GetManifestResourceNames();
			var resName = allRes.First(x => x.EndsWith(file));
			using (var stream = assembly.GetManifestResourceStream(resName))
			{
				Add(new ServiceComponent(stream.ReadFully(-1), file, isService));
			}
		}

		public void Add(byte[] bits, string filename, bool isService)
		{
			Add(new ServiceComponent(bits, filename, isService));
		}

		public void Add(ServiceComponent serviceComponent)
		{
			// The file name comparison is exact and case-sensitive; a repeated name throws before
			// the service check runs.
			if (_serviceComponents.Any(x => x.Filename == serviceComponent.Filename))
			{
				throw new ArgumentException("We already have a component with the filename " + serviceComponent.Filename);
			}

			// If IsValid is already true, one service component exists, so a second flagged
			// component is refused.
			if ((serviceComponent.IsService && this.IsValid))
			{
				throw new InvalidOperationException("One and only one item can be denoted as IsService");
			}

			_serviceComponents.Add(serviceComponent);
		}

		public IEnumerator<ServiceComponent> GetEnumerator()
		{
			// Throws until exactly one service component is present, for example on an empty
			// manager or one holding only plain files.
			if (!IsValid)
			{
				throw new InvalidOperationException("Service component manager requires at least one file and one and only one IsService item");
			}

			return _serviceComponents.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public bool IsValid
		{
			get { return _serviceComponents.Count(x => x.IsService) == 1; }
		}
	}
}
