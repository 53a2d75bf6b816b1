/*
 * Holds one file of a service install: its bytes, its file name, and whether it is the component
 * flagged as the service.
 */
namespace Quabetro.Core.Contracts
{
	using Quabetro.Infrastructure;

	public class ServiceComponent
	{
		private readonly byte[] _bits;
		private readonly string _filename;
		private readonly bool _isService;

		public ServiceComponent(byte[] bits, string filename, bool isService)
		{
			_bits = bits;
			_filename = filename;
			_isService = isService;
		}

		public bool IsService
		{
			get { return _isService; }
		}

		public string Filename
		{
			get { return _filename; }
		}

		public byte[] Bits
		{
			// Returns the same array passed to the constructor, not a copy.
			get { return _bits; }
		}
	}
}
