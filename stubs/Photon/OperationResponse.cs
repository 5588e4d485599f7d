// Stand-in for Photon's OperationResponse (ExitGames.Client.Photon): a server's answer to an operation.
namespace ExitGames.Client.Photon
{
    public class OperationResponse
    {
        public byte OperationCode;

        public short ReturnCode;
    }
}
