/*
 * Subclass that passes data, function code and command code unchanged to its base.
 */
namespace GalvaNo.UpdateProtocol
{
    public class Package : ZalraTec.CommandClient.Package
    {
        public Package(byte[] data, int funCode, int commandCode)
            : base(data, funCode, commandCode)
        {
        }
    }
}
