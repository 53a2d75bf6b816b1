using System;
using System.Windows.Threading;

using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Shared;

using ServiceLocator = Microsoft.Practices.ServiceLocation.ServiceLocator;

namespace Quabetro.Updater
{
	/// <summary>
	/// Import status
	/// </summary>
	internal enum ProcessingState
	{
		/// <summary>
		/// Waiting processing.
		/// </summary>
		Pending = 5,
		/// <summary>
		/// Processing the export package.
		/// </summary>
		Decrypting = 0,
		/// <summary>
		/// Processing the export package.
		/// </summary>
		Copying,
		/// <summary>
		/// The export package is processed.
		/// </summary>
		Processed,
		/// <summary>
		/// Error decrypting export package.
		/// </summary>
		ErrorDecrypting,
		/// <summary>
		/// Error process image export package.
		/// </summary>
		ErrorCopying,
	}

	/// <summary>
	/// The exit code assigned by SecretAgent.
	/// </summary>
	internal enum SecretAgentDecryptExitCode
	{
		/// <summary>
		/// A general failure has taken place while decrypting.
		/// </summary>
		GeneralFailure = -2,
		/// <summary>
		/// Decrytping failed due to incorrect command-line arguments.
		/// </summary>
		InvalidCommandLine = -1,
		/// <summary>
		/// The data in the encrypted file was successfully decrypted.
		/// </summary>
		Success = 0,
		/// <summary>
		/// The handle specified is invalid.
		/// </summary>
		BadHandle = 1,
		/// <summary>
		/// No such file or directory.
		/// </summary>
		FileNotFound = 2,
		/// <summary>
		/// The signature is invalid.
		/// </summary>
		InvalidSignature = 3,
		/// <summary>
		/// The key specified for decryption is inavlid.
		/// </summary>
		InvalidKey = 4,
		/// <summary>
		/// The key file cannot be located or exists in an unkown format.
		/// </summary>
		InvalidKeyFile = 5,
		/// <summary>
		/// A general failure occurred while trying to communicate with the hardware key
		/// such as a Smart Card, a PCMCIA card, a USB dongle, etc.
		/// </summary>
		ProtocolFailure = 7,
		/// <summary>
		/// The passphrase specified is invalid.
		/// </summary>
		InvalidPassword = 9,
		/// <summary>
		/// The private key specified is invalid.
		/// This may be due to an invalid password, too.
		/// </summary>
		InvalidPrivateKey = 10,
		/// <summary>
		/// The key type specified is or has resulted in an unknown type.
		/// </summary>
		InvalidKeyType = 11,
		/// <summary>
		/// The destination file exists and cannot be overwritten.
		/// Or for some other reason decrypted data cannot be written to the space
		/// provided by the operating system.
		/// </summary>
		CannotWriteFile = 12,
		/// <summary>
		/// The file format does not fully or partially comply with the file
		/// format specifications.
		/// </summary>
		InvalidFileFormat = 13,
		/// <summary>
		/// The data being retrieved is invalid.
		/// </summary>
		InvalidDataFormat = 16,
		/// <summary>
		/// PRNG initialization failed due to lack of enough random seed.
		/// </summary>
		NoRandomSeed = 21,
		/// <summary>
		/// The intended host is not a recipient of the encrypted file.
		/// </summary>
		NoRecipient = 23,
		/// <summary>
		/// Unknown error.
		/// </summary>
		Unknown = 24,
		/// <summary>
		/// The certificate is invalid.
		/// </summary>
		InvalidCertificate = 25,
		/// <summary>
		/// One or more of the cryptographic algorithms used to encrypt the data are
		/// not supported.
		/// </summary>
		UnsupportedAlgorithm = 26,
		/// <summary>
		/// One or more required module not found.
		/// </summary>
		RequiredDataNotFound = 28,
		/// <summary>
		/// The certificate is invalid for encryption.
		/// </summary>
		CertificationNotForEncryption = 29,
		/// <summary>
		/// The certificate is invalid for signing.
		/// </summary>
		CertificationNotForSigning = 30,
		/// <summary>
		/// Operation cancelled.
		/// </summary>
		Cancelled = 31,
		/// <summary>
		/// Invalid pkcs12 file.
		/// </summary>
		InvalidPkcs12 = 32,
		/// <summary>
		/// Expired certificate.
		/// </summary>
		ExpiredCertificate = 34,
		/// <summary>
		/// The issuer of the certificate is invalid.
		/// </summary>
		InvalidIssuer = 36,
		/// <summary>
		/// The certificate is revoked.
		/// </summary>
		CertificateRevoked = 37,
		/// <summary>
		/// CRL is out of date.
		/// </summary>
		CrlOutOfDate = 38,
		/// <summary>
		/// Unknown encoding.
		/// </summary>
		InvalidEncoding = 39,
		/// <summary>
		/// Unsupported compression.
		/// </summary>
		SupportedCompression = 40,
		/// <summary>
		/// THe current host is not a recipient.
		/// This is practically the same as <see cref="NoRecipient"/>.
		/// </summary>
		NotARecipient = 41,
		/// <summary>
		/// Cannot parse crl. Invalid crl.
		/// </summary>
		CannotParseCrl = 43,
		/// <summary>
		/// Invalid serial number.
		/// </summary>
		InvalidSerialNumber = 44,
		/// <summary>
		/// Unsupported hash.
		/// </summary>
		UnsupportedHash = 45,
		/// <summary>
		/// Unknown cipher.
		/// </summary>
		UnknownCipher = 46,
		/// <summary>
		/// Invalid message digest.
		/// </summary>
		InvalidMessageDigest = 47,
		/// <summary>
		/// Could not find the self-decrypting stub.
		/// </summary>
		CannotFindSelfDecryptingStub = 48,
		/// <summary>
		/// Could not determine exit code.
		/// This should not happen if everything is ok.
		/// </summary>
		CannotDetermineExitCode = 49,
		/// <summary>
		/// Unknown GALTETEC code.
		/// </summary>
		GaltetecUnknownCode = Int32.MaxValue,
	}
}
