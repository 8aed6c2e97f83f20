/*
 * Contract for a packet that writes itself to a byte array and refills itself from one.
 */
namespace ExampleProject.DTO.Packets
{
    internal interface iPacket
    {
        byte[] GetAsStream();
        iPacket FillFromStream(byte[] byteStream);
    }
}
