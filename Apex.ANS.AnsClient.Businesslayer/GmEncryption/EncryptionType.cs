/*
 * Message kinds reported by the encryption component, numbered for COM interop.
 */
namespace GmEncryption
{
using System.Runtime.InteropServices;

[Guid("292344C4-4902-448A-BEFF-AB6284D8E7BA")]
public enum EncryptionType
{
	UnrecognisedFormat = 0,
	UnencryptedMessage = 1,
	TurboMessage = 2,
	ApexMessage = 3,
	TomTomMessage = 4,
}
}
