// PCLinkLib_Connect.cs imports this namespace; nothing in it is used.
namespace PcLinkLibrary.BLE
{
}
