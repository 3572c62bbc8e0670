namespace GmEncryption
{
using System.Runtime.InteropServices;

/// <summary>
/// Interop interface of the GmEncryption COM component, with the members the client calls. Its Guid
/// stands in for the component's own interface id, which these sources do not hold.
/// </summary>
[ComImport]
[Guid("0D7A5C5B-2F0B-4E55-9C2A-6B1E8F4A3C21")]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface encryption
{
	EncryptionType GetMessageType(ref string messageText);
	string EncryptMessage(ref string messageText);
	string DecryptMessage(string messageText);
	void Register(ref string registrationCode);
}
}
